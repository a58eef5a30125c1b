/*
 * Sets up the start menu. It applies the saved volume, enables Continue only when a last level is
 * recorded, and hides More Apps until the ads manager reports cached content. When server game
 * state comes back, it is imported and Continue is checked again. The other buttons lead to
 * difficulty choice, settings, the leaderboard, links and purchases. Continue copies the last
 * world and level into GameController and then loads the game through MenuLoading.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuStart : MonoBehaviour {
    public MenuSelectDifficulty msd;
    public Button buttonNewGame;
    public Button buttonContinue;
    public Button buttonHighScore;
    public Button buttonRestore;
    public Button buttonRemoveAds;
    public Button buttonCBMoreApps;
    public Button buttonMenuGameTest;

    AdsManager ads;

    void Start() {
        AudioListener.volume = PlayerPrefs.GetFloat(MenuSettings.SettingsKeySoundVolume, 1f);

        // A last level of -1 leaves Continue disabled.
        buttonContinue.interactable = GameController.lastLevelNum != -1;
        buttonCBMoreApps.gameObject.SetActive(false);

        ads = FindObjectOfType<AdsManager>();
        if (ads != null) {
            ads.OnCacheMoreApps += OnCacheMoreApps;
            buttonCBMoreApps.gameObject.SetActive(ads.HasMoreApps);
        }

        if (BrasariaApi.Instance != null) {
            BrasariaApi.Instance.GetDataFromServer();
            BrasariaApi.Instance.GetGameState((state) => {
                if (state != null) {
                    state.ImportToGame();
                    buttonContinue.interactable = GameController.lastLevelNum != -1;
                }
            });
        }

        buttonHighScore.gameObject.SetActive(false);
        buttonRestore.gameObject.SetActive(false);
        buttonRemoveAds.gameObject.SetActive(false);
        buttonMenuGameTest.gameObject.SetActive(false);
    }

    /// <summary>
    /// Removes the handler so the ads manager's event no longer holds this menu after the scene
    /// unloads.
    /// </summary>
    void OnDestroy() {
        if (ads != null) {
            ads.OnCacheMoreApps -= OnCacheMoreApps;
        }
    }

    void OnEnable() {

    }

    void OnDisable() {

    }

    public void ButtonMenuGameTest() {

    }

    public void ButtonTest() {
        Debug.Log("CB: ButtonTest");
        SceneManager.LoadScene("MenuTestScene");
    }

    public void ButtonContinue() {
        // The flag and the indices are static, so they are set before the load and are still there
        // in the game scene.
        GameController.continueLastGame = true;
        GameController.levelNum = GameController.lastLevelNum;
        GameController.worldNum = GameController.lastWorldNum;
        MenuLoading.Instance.LoadScene("GameScene", true);
    }

    public void ButtonNewGame() {
        // This only shows the difficulty panel; its buttons do the scene change.
        msd.gameObject.SetActive(true);
    }

    public void ButtonSettings() {
        // LoadScene completes in a later frame, so the log call after it still runs.
        SceneManager.LoadScene("MenuSettings");
        FacebookManager fb = FacebookManager.FindFB();
        if (fb != null) {
            fb.FBLog("MenuSettings");
        }
    }

    public void ButtonRemoveAds() {
        PurchaseManager pm = PurchaseManager.PurchaseManagerFind();
        if (pm != null) {
            pm.BuyRemoveAds();
        }
    }

    public void ButtonRestore() {
    }

    public void ButtonLink() {
        FacebookController.FBLogAppEvent("MenuStart Link");
        Application.OpenURL(Config.getUrl("link"));
    }

    public void ButtonHowToPlay() {
        Application.OpenURL(Config.getUrlHowToPlay("link"));
    }

    public void ButtonMoreApps() {
        ChartboostSDK.Chartboost.showMoreApps(ChartboostSDK.CBLocation.Default);
    }

    public void ButtonFBLeaderboard() {
        SceneManager.LoadScene("Leaderboard");
        FacebookManager.FBLogAppEvent("Leaderboard");
    }

    public void ButtonHighScore() {
    }

    public void CallbackProvideContent(string productIdentifier) {
        Debug.Log("MENUMAIN: " + productIdentifier);
        if (productIdentifier == Config.Instance["IN_APP_REMOVE_ADS"]) {
        }
    }

    public void CallbackRestoreContent(string productIdentifier) {
        Debug.Log("MENUMAIN: " + productIdentifier);
        if (productIdentifier == Config.Instance["IN_APP_REMOVE_ADS"]) {
        }
    }

    /// <summary>
    /// The ads manager raises this once more-apps content is cached.
    /// </summary>
    public void OnCacheMoreApps() {
        buttonCBMoreApps.gameObject.SetActive(true);
    }
}
