/*
 * Talks to a game backend over HTTP through Unity's WWW: it fetches a settings record, reads and
 * posts leaderboard scores, saves and loads game state, and posts invitations, each as a coroutine
 * started from a public method. One instance survives scene loads, and any later copy destroys
 * itself in Awake. Awake also stores a device id in PlayerPrefs and schedules CheckData, which
 * applies the cached settings to AdsManager and then refreshes them from the server, caching the
 * new JSON. Requests identify the player by bundle id, version, device id and fb_user_id, which
 * SetFBUserId sets, and the game state and invitation calls do nothing while fb_user_id is empty.
 * Results come back through the OnComplete delegates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// JSON shape of one leaderboard row; JsonUtility matches these field names to the keys in the
/// server text.
/// </summary>
[Serializable]
public class BrasariaApiLeaderboardItem
{
	public float score;
	public string app_bundle_id;
	public string app_instance_id;
	public string app_version;
	public string fb_user_id;
	public string error_message;

	public int row_number;
	
	public BrasariaApiLeaderboardItem()
	{
		
	}

    /// <summary>
    /// A null score leaves the field at its default of 0.
    /// </summary>
    public BrasariaApiLeaderboardItem(float? score)
    {
        if (score.HasValue)
            this.score = score.Value;
    }
}

[Serializable]
public class BrasariaApiLeaderboard
{
	/// <summary>
	/// The field name has to match the JSON array key for JsonUtility to fill the list.
	/// </summary>
	public List<BrasariaApiLeaderboardItem> leaderboard;
    public BrasariaApiLeaderboard()
    {

    }
}

public class BrasariaApi : MonoBehaviour
{
	private const string http_protocol = "https";
	private const string url_data = http_protocol + "://game-backend.example/api/data.php";
	private const string url_leaderboard = http_protocol + "://game-backend.example/api/leaderboard.php";
	private const string url_leaderboard_post = http_protocol + "://game-backend.example/api/leaderboard_post.php";
	private const string url_game_state = http_protocol + "://game-backend.example/api/game_state.php";
	private const string url_game_state_post = http_protocol + "://game-backend.example/api/game_state_post.php";
	private const string url_invitation_post = http_protocol + "://game-backend.example/api/invitation_post.php";

	private const string key_BrasariaApiData = "BrasariaApiData";

	/// <summary>
	/// Set by the first Awake; until then it is null, and SetFBUserId does nothing.
	/// </summary>
	private static BrasariaApi instance;
	public static BrasariaApi Instance
	{
		get
		{
			return instance;
		}
	}

	/// <summary>
	/// Read only once in Awake, so changing it afterwards does not reschedule CheckData.
	/// </summary>
	public float CheckDataRepeatingTime = 10;
    public static void SetFBUserId(string fb_uid)
    {
        if (Instance != null)
        {
            Debug.Log("BrasariaApi: fb_user_id: " + fb_uid);
            BrasariaApi.Instance.fb_user_id = fb_uid;
        }
    }

	private BrasariaApiData data;

	private BrasariaApiLeaderboardItem user_leaderboard;
	private BrasariaApiLeaderboard global_leaderboard;

	private string device_unique_identifier;

	private void Awake()
	{
		// A second copy, e.g. one placed in a scene that loads later, removes its whole GameObject
		// and returns before starting a second CheckData loop.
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

		data = null;

		try
		{
			// The id is saved on first run and reused afterwards, so app_instance_id stays the
			// same across sessions while PlayerPrefs keeps the key.
			device_unique_identifier = PlayerPrefs.GetString("DeviceUniqueIdentifier", string.Empty);
			if (string.IsNullOrEmpty(device_unique_identifier))
			{
				device_unique_identifier = SystemInfo.deviceUniqueIdentifier;
				PlayerPrefs.SetString("DeviceUniqueIdentifier", device_unique_identifier);
			}
		}
		catch (Exception e)
		{
			Debug.LogError("BrasariaApi: error: " + e.Message);
		}

		// The first check comes after 1 second and then every CheckDataRepeatingTime seconds, e.g.
		// at 1, 11 and 21 s with the default of 10.
		InvokeRepeating("CheckData", 1, CheckDataRepeatingTime);
	}

	public void UserScore(float score)
	{
		StartCoroutine(PostScore(score));
	}

	public void GetDataFromServer() {
		// With no network the request is skipped, and the settings cached by CheckData stay in
		// effect.
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			StartCoroutine(GetData());
		} else {
			Debug.Log("BrasariaApi: " + Application.internetReachability);
		}
	}

	public string fb_user_id = string.Empty;
    
    public OnCompleteGlobalScoreAction OnCompleteGlobalScore;
    /// <summary>
    /// Only one callback is held, so a second call before the first completes replaces it, and both
    /// coroutines report to the newer callback.
    /// </summary>
    public void GetGlobalScore(OnCompleteGlobalScoreAction OnCompleteGlobalScore)
	{
        this.OnCompleteGlobalScore = OnCompleteGlobalScore;
        StartCoroutine(GetGlobalScore());
	}

	public void GameState(string state)
	{
		StartCoroutine(PostGameState(state));
	}
	public void GameState(object obj)
	{
		StartCoroutine(PostGameState(obj));
	}
    public OnCompleteGameStateAction OnCompleteGameState;
    public void GetGameState(OnCompleteGameStateAction OnCompleteGameState)
    {
        this.OnCompleteGameState = OnCompleteGameState;
        StartCoroutine(GetGameState());
    }
	public void Invitation(string to_fb_user_id)
	{
		StartCoroutine(PostInvitation(to_fb_user_id));
	}

    /// <summary>
    /// Applying the cached JSON first gives AdsManager a duration even when offline; a cache that
    /// fails to parse is logged and the server fetch still runs.
    /// </summary>
    public void CheckData()
    {
        try
        {
            string data_str = PlayerPrefs.GetString(BrasariaApi.key_BrasariaApiData);
			if (!string.IsNullOrEmpty(data_str))
			{
				data = JsonUtility.FromJson<BrasariaApiData>(data_str);
				if (AdsManager.Instance != null)
				{
					// The cast truncates toward zero, e.g. 7.9 becomes 7.
					AdsManager.Instance.DurationOfAds = (int)data.ads_fullscreen_time;
				}
			}
        }
        catch (Exception e)
        {
			Debug.Log("BrasariaApi: error: " + e.Message);
		}

        GetDataFromServer();
    }

    public OnCompleteDataAction OnCompleteData;
    private IEnumerator GetData()
	{
		// data stays null while the request is pending, and after a failure it stays null until
		// the next CheckData reloads the cache.
		data = null;
		WWW www = new WWW(url_data);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			Debug.Log("BrasariaApi: HTML: " + www.text);
            try
            {
                // Parsing comes before caching, so text that makes FromJson throw is never stored
                // in PlayerPrefs and OnCompleteData is not called.
                BrasariaApiData d = JsonUtility.FromJson<BrasariaApiData>(www.text);

                PlayerPrefs.SetString(BrasariaApi.key_BrasariaApiData, www.text);

				data = d;
				if (AdsManager.Instance != null)
				{
					AdsManager.Instance.DurationOfAds = (int)d.ads_fullscreen_time;
				}

                if (OnCompleteData != null)
                    OnCompleteData(d);
            }
            catch (Exception e)
            {
				Debug.LogError("BrasariaApi: error " + e.Message);
			}
		}
		else
		{
			Debug.Log("BrasariaApi: error" + www.error);
		}
	}

	private IEnumerator GetGlobalScore()
	{
		data = null;

		// The query sends method=global plus app, device, version and player; an empty fb_user_id
		// is still sent as an empty parameter.
		string url = url_leaderboard + "?method=global";
		url += "&app_bundle_id=" + Application.bundleIdentifier;
		url += "&app_instance_id=" + device_unique_identifier;
		url += "&app_version=" + Application.version;
		url += "&fb_user_id=" + fb_user_id;

		Debug.Log(url);

		WWW www = new WWW(url);
		yield return www;
		if (www != null && string.IsNullOrEmpty (www.error)) {
			Debug.Log("BrasariaApi: HTML: " + www.text);
            try
            {
                BrasariaApiLeaderboard global_leaderboard = JsonUtility.FromJson<BrasariaApiLeaderboard>(www.text);
                this.global_leaderboard = global_leaderboard;
                if(this.OnCompleteGlobalScore!=null)
                    this.OnCompleteGlobalScore(global_leaderboard);
            }
            catch (Exception e)
            {
				Debug.LogError("BrasariaApi: error " + e.Message);
			}
		}
		else
		{
			if (www != null)
			{
				Debug.Log("BrasariaApi: error" + www.error);
			}
		}

	}
	/// <summary>
	/// Uses the same query as GetGlobalScore with method=user; the parsed row is stored in
	/// user_leaderboard and logged, and no callback is called.
	/// </summary>
	private IEnumerator GetUserScore()
	{
		data = null;

		string url = url_leaderboard + "?method=user";
		url += "&app_bundle_id=" + Application.bundleIdentifier;
		url += "&app_instance_id=" + device_unique_identifier;
		url += "&app_version=" + Application.version;
		url += "&fb_user_id=" + fb_user_id;
		
		Debug.Log(url);

		WWW www = new WWW(url);
		yield return www;
		if (www != null && string.IsNullOrEmpty (www.error)) {
			Debug.Log("BrasariaApi: HTML: " + www.text);
            try
            {
                BrasariaApiLeaderboardItem user_leaderboard = JsonUtility.FromJson<BrasariaApiLeaderboardItem>(www.text);

                this.user_leaderboard = user_leaderboard;

                Debug.Log("BrasariaApi: DATA: " + user_leaderboard.score);
            }
            catch (Exception e)
            {
				Debug.LogError("BrasariaApi: error " + e.Message);
			}
		}
		else
		{
			if (www != null)
			{
				Debug.Log("BrasariaApi: error" + www.error);
			}
		}

	}

	private IEnumerator PostScore(float score)
	{
		WWWForm www_form = new WWWForm();
		// The score goes out as a form field along with identity fields and the platform and
		// language enum names, e.g. "IPhonePlayer".
		www_form.AddField("score", score.ToString());
		www_form.AddField("app_bundle_id", Application.bundleIdentifier);
		www_form.AddField("fb_user_id", fb_user_id);
		www_form.AddField("app_instance_id", device_unique_identifier);
		www_form.AddField("app_version", Application.version);

		www_form.AddField("platform", Application.platform.ToString());
		www_form.AddField("system_language", Application.systemLanguage.ToString());

		WWW www = new WWW(url_leaderboard_post, www_form);
		yield return www;
		if (string.IsNullOrEmpty (www.error)) {
			Debug.Log("BrasariaApi: HTML: " + www.text);
		}
		else
		{
			Debug.Log("BrasariaApi: error" + www.error);
		}
	}

	/// <summary>
	/// Serializes obj and returns the coroutine of the string overload rather than running its own;
	/// if serialization throws, the error is logged and null is returned.
	/// </summary>
	private IEnumerator PostGameState(object obj)
	{
        try
        {
            string state = JsonUtility.ToJson(obj);

            return PostGameState(state);
        }
        catch (Exception e)
        {
            Debug.Log("BrasariaApi: error: " + e.Message);
        }
        return null;
    }
    private IEnumerator GetGameState()
    {
        // Without fb_user_id the coroutine ends without a request, and OnCompleteGameState is
        // never called.
        if (!string.IsNullOrEmpty(fb_user_id))
        {
            string url = url_game_state + "?";
            url += "app_bundle_id=" + Application.bundleIdentifier;
            url += "&app_version=" + Application.version;
            url += "&fb_user_id=" + fb_user_id;

            Debug.Log(url);

            WWW www = new WWW(url);
            yield return www;
            if (www != null && string.IsNullOrEmpty(www.error))
            {
                Debug.Log("BrasariaApi: HTML: " + www.text);
                try
                {
                    GameState gs = JsonUtility.FromJson<GameState>(www.text);
                    if (OnCompleteGameState != null)
                        OnCompleteGameState(gs);
                }
                catch (Exception e)
                {
                    Debug.LogError("BrasariaApi: error " + e.Message);
                }
            }
            else
            {
                if (www != null)
                {
                    Debug.Log("BrasariaApi: error" + www.error);
                }
            }
        }
    }

    private IEnumerator PostGameState(string state)
	{
		// As with loading, game state is only posted for a player whose fb_user_id is set.
		if (!string.IsNullOrEmpty(fb_user_id))
		{
		WWWForm www_form = new WWWForm();
		www_form.AddField("state", state);
		www_form.AddField("app_bundle_id", Application.bundleIdentifier);
		www_form.AddField("fb_user_id", fb_user_id);
		www_form.AddField("app_version", Application.version);

		www_form.AddField("platform", Application.platform.ToString());
		www_form.AddField("system_language", Application.systemLanguage.ToString());

		WWW www = new WWW(url_game_state_post, www_form);
		yield return www;
		if (string.IsNullOrEmpty (www.error)) {
			Debug.Log("BrasariaApi: HTML: " + www.text);
		}
		else
		{
			Debug.Log("BrasariaApi: error: " + www.error);
		}
	}
	}

	private IEnumerator PostInvitation(string to_fb_user_id)
	{
		if (!string.IsNullOrEmpty(fb_user_id))
		{
			WWWForm www_form = new WWWForm();
			// The data field is always sent as an empty string.
			www_form.AddField("data", string.Empty);
			www_form.AddField("app_bundle_id", Application.bundleIdentifier);
			www_form.AddField("from_fb_user_id", fb_user_id);
			www_form.AddField("to_fb_user_id", to_fb_user_id);
			www_form.AddField("app_version", Application.version);

			www_form.AddField("platform", Application.platform.ToString());
			www_form.AddField("system_language", Application.systemLanguage.ToString());

			WWW www = new WWW(url_invitation_post, www_form);
			yield return www;
			if (string.IsNullOrEmpty(www.error))
			{
				Debug.Log("BrasariaApi: HTML: " + www.text);
			}
			else
			{
				Debug.Log("BrasariaApi: error: " + www.error);
			}
		}
	}


    /// <summary>
    /// Callback types for the three fetches whose results are handed to a caller.
    /// </summary>
    public delegate void OnCompleteGlobalScoreAction(BrasariaApiLeaderboard global_leaderboard);
    public delegate void OnCompleteGameStateAction(GameState state);
    public delegate void OnCompleteDataAction(BrasariaApiData data);
}
