/*
 * Loads the saved volume and vibration settings into the controls and stores any change in
 * PlayerPrefs. It also shows the high score and refreshes it once server game state is imported.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuSettings : MonoBehaviour {
    public const string SettingsKeySoundVolume = "SettingsKeySoundVolume";
    public const string SettingsKeyVibrate = "SettingsKeyVibrate";

    /// <summary>
    /// Defaults to 1, so vibration stays on until the player turns it off.
    /// </summary>
    public static bool isVibrate { get { return PlayerPrefs.GetInt(SettingsKeyVibrate, 1) == 1; } }
    
    public Slider soundVolume;
    public Toggle vibrate;
    public Text TextHiScore;

    void Start() {
        AudioListener.volume = PlayerPrefs.GetFloat(SettingsKeySoundVolume, 1f);
        soundVolume.value = AudioListener.volume;
        vibrate.isOn = isVibrate;
        // The listener is added after isOn is set, so loading the saved value does not write it
        // back.
        vibrate.onValueChanged.AddListener(Vibrate);
        if (BrasariaApi.Instance != null) {
            BrasariaApi.Instance.GetDataFromServer();
            BrasariaApi.Instance.GetGameState((state) => {
                if (state != null) {
                    state.ImportToGame();
                    TextHiScore.text = GlobalHelper.HI_SCORE.ToString();
                }
            });
        }
        // Shown at once; the callback above overwrites it if server state arrives.
        TextHiScore.text = GlobalHelper.HI_SCORE.ToString();
    }

    public void ButtonBack() {
        PlayerPrefs.Save();
        SceneManager.LoadScene("MenuStart");
    }

    public void SoundVolume(float val) {
        AudioListener.volume = val;
        PlayerPrefs.SetFloat(SettingsKeySoundVolume, val);
    }

    public void Vibrate(bool val) {
        Debug.Log("Vibrate: " + val);
        PlayerPrefs.SetInt(SettingsKeyVibrate, val ? 1 : 0);
    }
}
