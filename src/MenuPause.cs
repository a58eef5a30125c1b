/*
 * Runs the in-game pause panel. Pausing shows the ads and freezes Time.timeScale. Unpausing hides
 * the banner and raises time back to normal over timeResume seconds in a coroutine. The pause
 * button, the menu key and the test end-level action all toggle the same is_paused flag. A test
 * helper spawns a shield bonus and removes Block-tagged objects one at a time until none remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuPause : MonoBehaviour {
    public GameObject panelPaused;
    public Text textWorld;
    public Text textLevel;
    public Button buttonWatchVideo;
    public Button buttonFBInvate;
    public Button buttonTestEndLevel;
    public Button buttonTakeScreenshot;

    public float timeResume = 0.5f;

    bool is_paused;

    void Start() {
        panelPaused.SetActive(false);
        is_paused = false;
        textWorld.text = "World: " + GameController.worldNum;
        textLevel.text = "Level: " + (GameController.levelNum + 1);
        buttonTakeScreenshot.gameObject.SetActive(false);
        buttonTestEndLevel.gameObject.SetActive(false);
    }

    public void ButtonPause() {
        ButtonPause(!is_paused);
    }

    public void ButtonTakeScreenshot() {
        FacebookManager fb = FacebookManager.FindFB();
        if (fb != null) {
            fb.FBTakeScreenshot();
            FacebookManager.FBLogAppEvent("TakeScreenshot");
        }
    }

    public void ButtonTestEndLevel() {
        ButtonPause(!is_paused);
        GameObject bonus = BonusController.CreateBonus(BonusType.bonusShield, Vector3.zero);
        Destroy(bonus, 10f);
        InvokeRepeating("DestroyBlock", 0.5f, 0.05f);
    }

    /// <summary>
    /// The invite button shows only while the HUD has 5 lives or fewer. Pausing sets timeScale to 0
    /// after the ad calls. Resuming starts Resume by name and passes it timeResume.
    /// </summary>
    public void ButtonPause(bool is_p) {
        is_paused = is_p;
        panelPaused.SetActive(is_paused);
        buttonFBInvate.gameObject.SetActive(HUD.Instance.Life <= 5);
        if (is_paused) {
            buttonWatchVideo.gameObject.SetActive(AdsManager.ADS_HasRewardedVideo());
            AdsManager.ADS_ShowBanner();
            AdsManager.ADS_ShowFullscreen();
            Time.timeScale = 0;
        } else {
            AdsManager.ADS_HideBanner();
            StartCoroutine("Resume", timeResume);
        }
    }

    public void ButtonWatchVideo() {
        AdsManager.ADS_ShowRewardedVideo();
        FacebookManager fb = FacebookManager.FindFB();
        if (fb != null) {
            fb.FBLog("ButtonWatchVideo");
        }
    }

    public void ButtonBackToMenu() {
        // timeScale is global and carries over scene loads, so it is reset first or the start menu
        // would stay frozen.
        Time.timeScale = 1f;
        SceneManager.LoadScene("MenuStart");
    }

    public void ButtonDebugPreviousLevel() {
    }

    public void ButtonDebugNextLevel() {
        GameController.NextLevel();
    }

    /// <summary>
    /// WaitForSeconds counts scaled time and never finishes at scale 0, so a nonzero scale is set
    /// first. With t 0.5 the step is 0.05, and the scale climbs 0.05, 0.10 and on to 0.55 across
    /// ten waits. After the loop it is set to exactly 1.
    /// </summary>
    IEnumerator Resume(float t) {
        int num = 0;
        float step_t = t / 10f;
        Time.timeScale = step_t;
        while (num < 10) {
            yield return new WaitForSeconds(step_t);
            num++;
            if (Time.timeScale + step_t <= 1f) {
                Time.timeScale += step_t;
            }
        }
        Time.timeScale = 1f;
    }

    /// <summary>
    /// This runs every 0.05 s once invoked. CancelInvoke stops the repeat when no Block-tagged
    /// object is found.
    /// </summary>
    void DestroyBlock() {
        GameObject go = GameObject.FindGameObjectWithTag("Block");
        if (go == null) {
            CancelInvoke("DestroyBlock");
            return;
        }
        BlockController bc = go.GetComponent<BlockController>();
        bc.DestroyBlock();
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Menu)) {
            ButtonPause();
        }
    }
}
