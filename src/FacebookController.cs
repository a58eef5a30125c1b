/*
 * Keeps one persistent Unity object that wraps the Facebook SDK: it initialises the SDK on Awake,
 * logs in with a friends read permission, logs out, sends app invites and records app events.
 * Callers assign the delegate fields before starting an operation; the init, login and logout
 * handlers are cleared after they fire once, while OnError stays. Login runs from FBLogin through
 * FBPermissions to AuthCallback, which stores the user id and then fires OnLoginSuccess. Logout
 * polls FB.IsLoggedIn before firing OnLogout, and most SDK calls are wrapped so exceptions go to
 * logging instead of propagating.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;

public class FacebookController : MonoBehaviour
{
    public  delegate void OnLoginSuccessAction();
    public delegate void OnInitSuccessAction();
    public delegate void OnErrorAction(string msg);
    public delegate void OnLogoutAction();
    public string FBAppUrl;

    public OnLoginSuccessAction OnLoginSuccess;
    public OnInitSuccessAction OnInitSuccess;
    public OnErrorAction OnError;
    public OnLogoutAction OnLogout;
    private string user_id = null;
    public string UserId
    {
        get
        {
            return user_id;
        }
    }

    /// <summary>
    /// Set by the first Awake to run; any later copy destroys its own GameObject, so Instance stays
    /// null until that first Awake.
    /// </summary>
    private static FacebookController instance;

    string FBStrLog
    {
        get
        {
            return " IsInitialized:" + FB.IsInitialized + " IsLoggedIn: " + FB.IsLoggedIn;
        }
    }

    public static FacebookController Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// The early return after Destroy keeps a duplicate from marking itself persistent or
    /// initialising the SDK a second time.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        InitFacebookController();
    }
    void InitFacebookController()
    {
        try
        {
            FBInit();
        }
        catch (Exception e)
        {
            LogError(e.Message);
        }
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// Static, so events can be logged through Instance-free calls; a failure is reported with the
    /// event name appended for context.
    /// </summary>
    public static void FBLogAppEvent(string log, float? val = null, Dictionary<string, object> param = null)
    {
        try
        {
            FB.LogAppEvent(log, val, param);
        }
        catch (Exception e)
        {
            Debug.LogError("error: " + e.Message + " <" + log + ">");
        }
    }
    void Log(String str_log)
    {
    }

    void LogError(String str_log)
    {
    }

    /// <summary>
    /// Checks every 0.1 seconds and fires OnLogout only once FB.IsLoggedIn reads false, and keeps
    /// polling for as long as it stays true.
    /// </summary>
    IEnumerator CheckForSuccussfulLogout()
    {
        while (FB.IsLoggedIn)
        {
            yield return new WaitForSeconds(.1f);
        }
        OnLogoutCall();
    }

    /// <summary>
    /// When the SDK is not initialised or nobody is logged in, nothing happens and OnLogout is not
    /// fired; otherwise user_id is cleared at once, before the SDK reports the logout.
    /// </summary>
    public void FBLogout()
    {
        Log("FBLogout" + FBStrLog);
        if (FB.IsInitialized && FB.IsLoggedIn)
        {
            Log("FBLogout");
            FB.LogOut();
            user_id = null;
            StartCoroutine(CheckForSuccussfulLogout());
        }
    }
    public void FBLog(string log, float? val = null, Dictionary<string, object> param = null)
    {
        try
        {
            FB.LogAppEvent(log, val, param);
        }
        catch (Exception e)
        {
            Log("error: " + e.Message);
        }
    }
    /// <summary>
    /// The handler is nulled only after it returns, so one that throws stays assigned and would run
    /// again on the next init success.
    /// </summary>
    void OnInitSuccessCall()
    {
        try
        {
            if (OnInitSuccess != null)
            {
                OnInitSuccess();
                OnInitSuccess = null;
            }
        }
        catch (Exception e)
        {
            LogError(e.Message);
        }
    }

    /// <summary>
    /// Unlike the success handlers, OnError is not cleared and stays in effect for every later
    /// failure.
    /// </summary>
    void OnErrorCall(string msg)
    {
        LogError(msg);
        try
        {
            if (OnError != null)
            {
                OnError(msg);
            }
        }
        catch (Exception e)
        {
            LogError(e.Message);
        }
    }
    void OnLogoutCall()
    {
        try
        {
            if (OnLogout != null)
            {
                OnLogout();
                OnLogout = null;
            }
        }
        catch (Exception e)
        {
            LogError(e.Message);
        }
    }
    void OnLoginSuccessCall()
    {
        try
        {
            if (OnLoginSuccess != null)
            {
                OnLoginSuccess();
                OnLoginSuccess = null;
            }
        }
        catch (Exception e)
        {
            LogError(e.Message);
        }
    }
    /// <summary>
    /// With the SDK already initialised, OnInitSuccess fires synchronously; otherwise it fires
    /// later from FBInitCallback, or OnError fires if init fails.
    /// </summary>
    public void FBInit()
    {
        Log("FBInit" + FBStrLog);
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
            OnInitSuccessCall();
        }
        else
        {
            FB.Init(FBInitCallback, FBOnHideUnity);
        }
    }

    void FBInitCallback()
    {
        Log("FBInitCallback" + FBStrLog);
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
            OnInitSuccessCall();
        }
        else
        {
            OnErrorCall("Failed to Initialize the Facebook SDK");
        }
    }

    /// <summary>
    /// The SDK passes false while its own UI covers the game, so timeScale 0 freezes time-scaled
    /// updates until it passes true again.
    /// </summary>
    void FBOnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// If the SDK is not initialised the stored callback is discarded and no login is attempted,
    /// and no error is reported.
    /// </summary>
    public void FBLogin(OnLoginSuccessAction OnLoginSuccess = null)
    {
        this.OnLoginSuccess = OnLoginSuccess;
        if (FB.IsInitialized)
        {
            FBPermissions();
        }
        else
        {
            this.OnLoginSuccess = null;
        }
    }

    /// <summary>
    /// Exact, case-sensitive match against the current token's permissions; false when the SDK is
    /// uninitialised or logged out.
    /// </summary>
    public bool CheckPermissions(string prem)
    {
        if (!FB.IsInitialized || !FB.IsLoggedIn)
        {
            return false;
        }
        bool res = false;
        Log("CheckPermissions");

        foreach (string p in AccessToken.CurrentAccessToken.Permissions)
        {
            Log("Permissions: " + p);
            if (p == prem)
            {
                res = true;
                break;
            }
        }
        return res;
    }

    void FBPermissions()
    {
        Log("FBPermissions");

        try
        {
            var perms = new List<string>() { "user_friends" };
            FB.LogInWithReadPermissions(perms, AuthCallback);
        }
        catch (Exception e)
        {
            Debug.LogError("FB: error: " + e.Message);
        }
    }
    /// <summary>
    /// On cancel or failure OnLoginSuccess is left assigned, so it still fires after a later
    /// successful login.
    /// </summary>
    private void AuthCallback(ILoginResult result)
    {
        Log("AuthCallback IsInitialized:" + FB.IsInitialized + " IsLoggedIn:" + FB.IsLoggedIn);
        if (FB.IsLoggedIn)
        {
            // AccessToken class will have session details
            AccessToken aToken = AccessToken.CurrentAccessToken;

            SetUserId(aToken.UserId);

            OnLoginSuccessCall();
        }
        else
        {
            Log("User cancelled login");
        }
    }

    /// <summary>
    /// The parameter shadows the field, so this.user_id is needed to store it.
    /// </summary>
    void SetUserId(string user_id)
    {
        Log("UserId: " + user_id);
        this.user_id = user_id;
        BrasariaApi.SetFBUserId(user_id);
    }
    /// <summary>
    /// Cancelled is checked first, so a cancelled result is never treated as an error even if it
    /// carries one.
    /// </summary>
    void FBInviteCallback(IAppInviteResult result)
    {
        Log("FBInviteCallback" + FBStrLog);

        if (result.Cancelled)
        {
            Log("Invite cancelled");
        }
        else if (!String.IsNullOrEmpty(result.Error))
        {
            LogError("Error in Invite" + result.Error);
        }
        else
        {
            Log("Invite was successful: " + result.RawResult);
            Log("FBInviteCallback cnt: " + result.ResultDictionary.Count);
            foreach (string k in result.ResultDictionary.Keys)
            {
                Log("key: " + k + " " + result.ResultDictionary[k]);
            }
        }
    }
    public void FBInvite()
    {
        Log("FBInvite");
        if (!FB.IsInitialized)
            return;

        try
        {
            // A null or malformed FBAppUrl makes the Uri constructor throw, which the catch turns
            // into a logged error.
            FB.Mobile.AppInvite(new Uri(FBAppUrl),null, FBInviteCallback);
        }
        catch (Exception e)
        {
            LogError(e.Message);
        }
    }

}
