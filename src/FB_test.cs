/*
 * Test panel for Facebook login and score lookup. Button initializes the SDK if needed, then
 * either logs in asking for publish_actions or, if already logged in with it, fetches the user's
 * scores and logs each one. Game time is paused while the SDK hides the game.
 */
using UnityEngine;
using Facebook.Unity;
using System.Collections.Generic;
using System;

public class FB_test : MonoBehaviour {

    void Start() {
    }

    public void ButtonFBLogout() {
        FB.LogOut();
    }

    public void Button()
    {
        if (!FB.IsInitialized)
        {
            // Init is asynchronous, so FBAfterInit runs later from FBInitCallback, and only if
            // initialization succeeded.
            FB.Init(FBInitCallback, FBOnHideUnity);
        }
        else
        {
            FBAfterInit();
        }
    }

    void FBAfterInit() {
        Debug.Log("FB: IsLoggedIn- " + FB.IsLoggedIn);
        FB.ActivateApp();

        // The short-circuit keeps CheckPermissions from reading the access token when nobody is
        // logged in.
        if (!FB.IsLoggedIn || !CheckPermissions("publish_actions")) {
            FBPermissions();
        } else {
            FBAction();
        }
    }

    bool CheckPermissions(string prem) {
        bool isPrem = false;

        Debug.Log("FB: Permissions- " + AccessToken.CurrentAccessToken.Permissions.ToString());

        foreach (string s in AccessToken.CurrentAccessToken.Permissions) {
            Debug.Log("FB: Permissions- " + s);
            // The match is exact and case-sensitive, and the loop keeps going after a match so
            // that every permission is logged.
            if (s == prem)
                isPrem = true;
        }

        return isPrem;
    }

    void FBPermissions() {
        try {
            List<string> permissions = new List<string>();
            permissions.Add("publish_actions");
            // AuthCallback only logs the result, so scores are not fetched until Button is pressed
            // again.
            FB.LogInWithPublishPermissions(permissions, AuthCallback);
        } catch (Exception ex) {
            Debug.LogError("FB: error- " + ex.Message);
        }
    }

    private void AuthCallback(ILoginResult result) {
        if (FB.IsLoggedIn) {
            // AccessToken class will have session details
            var aToken = AccessToken.CurrentAccessToken;
            // Print current access token's User ID
            Debug.Log("FB: UserId- " + aToken.UserId);
            // Print current access token's granted permissions
            foreach (string perm in aToken.Permissions) {
                Debug.Log("FB: prem- " + perm);
            }
        } else {
            Debug.Log("FB: User cancelled login");
        }
    }

    void FBAction() {
        Debug.Log("FB: FBAction");
        FBScore();
    }

    void FBScore() {
        // Graph request for the current user's scores, answered in GetUserScoreCallBack.
        FB.API("/me/scores", HttpMethod.GET, GetUserScoreCallBack);
    }

    // Fetches the scores of the user and logs them
    private void GetUserScoreCallBack(IResult result) {
        try {
            // Expects a data list of dictionaries that each hold score. A missing key or a
            // different shape throws into the catch, which logs the error and ends the loop.
            foreach (object item in result.ResultDictionary["data"] as List<object>) {
                Dictionary<string, object> entry = item as Dictionary<string, object>;
                object user_score = entry["score"];
                Debug.Log("FB: score " + user_score);
            }
        } catch (Exception ex) {
            Debug.Log("FB: error " + ex.Message);
        }
    }
    
    private void FBInitCallback() {
        Debug.Log("FB: FBInitCallback " + FB.IsInitialized + " IsLoggedIn: " + FB.IsLoggedIn);
        if (FB.IsInitialized) {
            FBAfterInit();
        } else {
            // Failed Facebook SDK Initialization
            Debug.Log("FB: Failed to Initialize the Facebook SDK");
        }
    }

    private void FBOnHideUnity(bool isGameShown) {
        if (!isGameShown) {
            // Freezes time-scaled game logic while the Facebook UI covers the game. Resuming sets
            // the scale to 1, not to whatever it was before.
            Time.timeScale = 0;
        } else {
            Time.timeScale = 1;
        }
    }
}
