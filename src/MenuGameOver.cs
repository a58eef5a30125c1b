/*
 * Runs the end-of-level panel: it shows the run's stats and decides, on the Again/Next button,
 * whether to replay, show the end-of-world offer, gate the next level behind a Facebook invite, or
 * load the next level. Callers set score, life, scoreLevel, timeGame and isWin before enabling it,
 * since OnEnable copies them into the texts. When CheckForInvite returns true the message box's
 * callback takes over the level advance and scene load, so AgainAndNext must return at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Facebook.Unity;

public class MenuGameOver : MonoBehaviour
{
    public MenuInviteFriends menu_if;
    public Button buttonAgain, 
                  buttonNext, 
                  buttonBackToMenu,
                  buttonWatchVideo;
    public Text textTime, textScore, textScoreLevel, textBestScore, textLife,
        textWorld, textLevel;
    public int score, life, scoreLevel;
    private bool is_win;
    public string timeGame = string.Empty;

    #region IsWin
    public bool isWin
    {
        get{return is_win;}
        // A loss shows Again and Back to menu; a win shows Next, plus Watch video only if a
        // rewarded video is available at the moment this is set.
        set
        {
            is_win = value;
            buttonAgain.gameObject.SetActive(!is_win);
            buttonNext.gameObject.SetActive(is_win);
            buttonBackToMenu.gameObject.SetActive(!isWin);
            buttonWatchVideo.gameObject.SetActive(isWin && AdsManager.ADS_HasRewardedVideo());
        }
    }
    #endregion

    // Use this for initialization
    void Start ()
    {
        
    }
    void OnEnable()
    {
        textTime.text = "Time: " + timeGame;
        textScore.text = "Score: "+ score;
        textScoreLevel.text = "Score level: "+ scoreLevel;
        textBestScore.text = "Best score: "+ GlobalHelper.HI_SCORE;
        textLife.text = "Life: "+ life;
        textWorld.text = "World: "+ GameController.worldNum;
        // levelNum is shown plus one, so index 0 reads Level: 1.
        textLevel.text = "Level: "+ (GameController.levelNum+1);
    }


    public void AgainAndNext()
    {
        // On a loss NextLevel is skipped, so reloading GameScene replays the same level.
        if (isWin)
        {
            if (GameController.IsMaxLevel()) // последний уровень в мире
            {
                // FB LOG
                GameWorld gw_l = GameController.GetCurrentWorld();
                if (gw_l!=null) {
                    FacebookManager.FBLogAppEvent("EndWorld "+gw_l.name);
                }

                // NEXT GAME WORLD
                GameWorld tgw = GameController.GetNextWorld();
                // An active next world that isn't purchased gets the end-of-world panel; otherwise
                // the invite gate is checked at that world's first level, index 0.
                if (!tgw.IsPurchased && tgw.isActive)
                {
                    gameObject.SetActive(false);
                    GameController.instance.ShowEndWorld(tgw);
                    return;
                }
                else
                {
                    // INVITE
                    if (CheckForInvite(tgw, 0)) return;
                }
            }
            else
            {
                // INVITE
                GameWorld tgw = GameController.GetCurrentWorld();
                if (CheckForInvite(tgw, GameController.levelNum+1)) return;
            }
            GameController.NextLevel();
        }

        gameObject.SetActive(false);
        MenuLoading.Instance.LoadScene("GameScene",true);
    }

    /// <summary>
    /// Returns true only when the world asks for an invite at this level and a message box exists;
    /// with no message box the caller advances normally.
    /// </summary>
    private bool CheckForInvite(GameWorld gw, int level)
    {
        if (gw.ShowInvite(level))
        {
            MenuMessage mm = MenuMessage.FindMenuMessage();
            if (mm!=null)
            {
                mm.ShowMessage("Invite friends and unlock more levels! Do you want to invite your friends from facebook? :)", true, true, false, (int btn_num) => {
                            if (btn_num == 1) // Yes
                            {
                                // The invite list needs the friends permission, so without it the
                                // player is logged in first and the invite opens from the login
                                // callback.
                                if (FB.IsInitialized && FB.IsLoggedIn && FacebookController.Instance.CheckPermissions(FBPermissionsType.user_friends.ToString())) {
                                    ShowInvite(gw, level);
                                } else {
                                    FacebookController.Instance.FBLogin(() => {
                                        ShowInvite(gw, level);
                                    });
                                }
                                mm.Close();
                            }
                            else if (btn_num == 2) // No
                            {
                                GameController.NextLevel();
                                mm.Close();
                                gameObject.SetActive(false);
                                MenuLoading.Instance.LoadScene("GameScene",true);
                            }
                        });
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// After a successful invite, unlocks level plus 15 in that world (a gate at level 4 passes
    /// 19), then advances and loads the game.
    /// </summary>
    private void ShowInvite(GameWorld gw, int level)
    {
        menu_if.ShowInvite(()=>{
                            gw.UnlockLevelForInvite(level+15);
                            GameController.NextLevel();
                            gameObject.SetActive(false);
                            MenuLoading.Instance.LoadScene("GameScene",true);
                        });
    }

    public void ButtonBackToMenu()
    {
        // Resets time scale to 1 before leaving, in case gameplay changed it.
        Time.timeScale = 1;
        SceneManager.LoadScene("MenuStart");
    }

    public void ButtonWatchVideo()
    {
        AdsManager.ADS_ShowRewardedVideo();
        FacebookManager fb = FacebookManager.FindFB();
        if (fb!=null)
        {
            fb.FBLog("ButtonWatchVideo MenuGameOver");
        }
    }
}
