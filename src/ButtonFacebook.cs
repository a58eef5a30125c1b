/*
 * Shares a link or opens an app request dialog through the Facebook SDK when the attached UI
 * button is clicked. ButtonClick either starts SDK initialization and continues in FBInitCallback,
 * or logs app activation and goes straight to FBAction, where FbAction picks sharing or the
 * request dialog. FBInvite is a separate public entry whose success broadcasts FBInviteSuccess.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using System;
using System.Collections.Generic;

/**
 * used by play again button
 * to share the game
 */
public class ButtonFacebook : MonoBehaviour {

    public string FBAppUrl;

    public string AppUrlAndroid;
    public string AppUrlIOS;

    public ButtonFacebookActionType FbAction;

    Button btn;

    public enum ButtonFacebookActionType {
        FBInvite,
        FBShare
    }

    void Start()
    {
        // Needs a Button on the same object; without one btn is null and the next line throws.
        btn = gameObject.GetComponent<Button>();
        btn.onClick.AddListener(ButtonClick);
    }

    public void ButtonClick()       
    {
        // The first click only starts initialization; the action still runs, from FBInitCallback,
        // once init completes.
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(FBInitCallback, FBOnHideUnity);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
            FBAction();
        }
    }

    void FBAction()
    {
        Debug.Log("FB: FBAction");
        // The FBInvite value does not call FBInvite; it falls through to the app request dialog
        // below.
        if (FbAction == ButtonFacebookActionType.FBShare)
        {
            FBShare();
            return;
        }
        string message = "Here is a free gift!";
        // app_non_users limits the recipient picker to friends who have not used the app.
        var filters = new List<object>{ "app_non_users" };

        List<string> ids = new List<string>();
        ids.Add("100000000000001");
        ids.Add("100000000000002");
        ids.Add("100000000000003");
        ids.Add("100000000000004");

        FB.AppRequest(message, null, filters, ids, default(int?), null, null,
        delegate (IAppRequestResult result) {
            Debug.Log("FB: rawresult; " + result.RawResult);
            // Cancel or error returns before the result dictionary is read.
            if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
            {
                return;
            }
            Debug.Log("FB: to# " + result.ResultDictionary["to"].ToString());
            // The to entry is turned into a string and split on commas, so a value of 1,2 logs two
            // recipients.
            string[] all_to = result.ResultDictionary["to"].ToString().Split(',');
            foreach(string _to in all_to)
            {
                Debug.Log("FB: to: " + _to);

            }
        });
    }

    #region Init-Delegates
    void FBInitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
            // Continue with Facebook SDK
            FBAction();

        }
        else
        {
            // The action is dropped for this click; the next click calls FB.Init again because
            // IsInitialized is still false.
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    void FBOnHideUnity(bool isGameShown)
    {
        // A timeScale of 0 freezes time-scaled game updates while Facebook UI covers the game;
        // showing the game again sets 1, replacing any other scale in use.
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }
    #endregion

    #region CALLBACK
    void FBShareCallback(IShareResult result)
    {
        // A cancel shares this branch, so it may log without error text.
        if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
        {
            Debug.Log("ShareLink Error: " + result.Error);
        }
        else if (!String.IsNullOrEmpty(result.PostId))
        {
            // Print post identifier of the shared story
            Debug.Log(result.PostId);
        }
        else
        {
            // Share succeeded without postID
            Debug.Log("ShareLink success!");
        }
    }

    void FBInviteCallback(IAppInviteResult result)
    {
        if (result.Cancelled)
        {
            Debug.Log("FB: Invite cancelled.");
        }else if (!String.IsNullOrEmpty(result.Error))
        {
            Debug.Log("FB: Error in Invite" + result.Error);
        }
        else 
        {
            Debug.Log("FB: Invite was successful" + result.RawResult);

            GameObject g = GameObject.Find("GameController");
            if(g != null)
            {
                // Receivers are optional; GameController and everything under this object's root
                // get the message.
                g.BroadcastMessage("FBInviteSuccess", SendMessageOptions.DontRequireReceiver);
            }

            transform.root.BroadcastMessage("FBInviteSuccess", SendMessageOptions.DontRequireReceiver);
        }
    }
    #endregion

    /**
     * CALLED BY BUTTON
     */
    public void FBInvite()
    {
        // FBAppUrl must be an absolute URI, or the Uri constructor throws before the dialog opens.
        FB.Mobile.AppInvite(new Uri(FBAppUrl), null, FBInviteCallback);
    }

    /**
     * CALLED BY BUTTON
     */
    public void FBShare()
    {
        string AppUrl = GetAppUrl();
        string contentTitle = "Arcade Brick Breaker";
        string textMsg = "Best score: " + GlobalHelper.HI_SCORE;
        FB.ShareLink(new System.Uri(AppUrl),
                             contentTitle,
                             textMsg,
                             null,
                             FBShareCallback);
    }

    private string GetAppUrl()
    {
        // Any platform other than iPhone, the editor included, uses the Android URL.
        string appUrl = Application.platform == RuntimePlatform.IPhonePlayer ? AppUrlIOS : AppUrlAndroid;

        return appUrl;
    }

}
