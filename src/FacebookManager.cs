/*
 * Connects the game to the Facebook SDK for Unity, handles login, and fills the UI with the
 * player's score, a leaderboard and a list of friends to invite. Start wires the buttons and picks
 * plain initialization or initialization with login, depending on whether a leaderboard or invite
 * container is assigned. Both paths end in CheckConnectionToFB, which shows or hides buttons and
 * login-dependent objects by login state. After login, FBAction fetches the player's score and
 * fills any assigned container by instantiating prefabs through AddItemLeaderboard or AddItem. The
 * user id from the access token is kept in user_id and passed to BrasariaApi, which also receives
 * scores and invitations.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

//https://developers.facebook.com/docs/games/services/leaderboards
//https://developers.facebook.com/docs/games/services/leaderboards/warnings
public class FacebookManager : MonoBehaviour
{
	/// <summary>
	/// Selects the one permission that is requested and checked: user_friends through read login
	/// when true, publish_actions through publish login when false.
	/// </summary>
	public bool ReadPermissions;

	public Text TextScore;

	public GameObject Leaderboard;
	public GameObject PrefabFBItemScore;

	public GameObject Invites;
	public GameObject PrefabFBItemInvite;


	public Button BtnConnectWithFB;
	public Button BtnLogoutFB;
	public Button BtnTakeScreenshot;

	public MenuMessage PrefabMenuMessage;

	public Image UserAvatar;
	public Text UserName;
	public string FBAppUrl;

	public GameObject[] EnableIfLogin;
	public GameObject[] DisableIfLogin;

	/// <summary>
	/// Minimum number of toggled invite rows ButtonCheck needs before it sends a request; it also
	/// appears in the message shown when fewer are picked.
	/// </summary>
	public int MinFriends = 5;

	/// <summary>
	/// Start sets this to -1, meaning no score known yet, so FBUserScore(int) posts whatever score
	/// arrives first.
	/// </summary>
	private int user_score;
	public int UserScore 
	{
		get
		{
			return user_score;
		}
		set
		{
			user_score = value;
			if (TextScore!=null) 
			{
				TextScore.text = "" + user_score;
			}
		}
	}

	/// <summary>
	/// Set only through SetUserId; AddItem and AddItemLeaderboard compare each row's id with it to
	/// highlight the player's own row.
	/// </summary>
	private string user_id;
	public string UserId
	{
		get
		{
			return user_id;
		}
	}

	//call this when you need to reference this class from another gameobject
	//to avoid warnings during the romote built
	public static FacebookManager FindFB()
	{
		return FindObjectOfType<FacebookManager>();
	}

	/// <summary>
	/// Static logging wrapper: any exception from FB.LogAppEvent is caught and written with the
	/// event name to the Unity console, so callers without an instance need no guard of their own.
	/// </summary>
	public static void FBLogAppEvent(string log, float? val = default(float?), Dictionary<string, object> param = null)
	{
		try 
		{
			FB.LogAppEvent(log,val,param);
		}
		catch(Exception e)
		{
			Debug.Log("error: "+e.Message + " <"+log+">");
		}	
	}

	/// <summary>
	/// Snapshot of FB.IsLoggedIn that CheckFB compares against, so the UI is refreshed only when
	/// the login state changes.
	/// </summary>
	private bool last_is_logged_in;

	void Start()
	{
		user_score=-1;
		user_id = null;

		// Recording the starting state keeps the first CheckFB from seeing a change that did not
		// happen.
		last_is_logged_in = FB.IsLoggedIn;

		Log("Start IsInitialized:"+FB.IsInitialized+" IsLoggedIn:"+FB.IsLoggedIn);

		if (BtnConnectWithFB!=null)
		{
			BtnConnectWithFB.onClick.AddListener(ButtonFBInit);
		}

		if (BtnLogoutFB!=null)
		{
			BtnLogoutFB.onClick.AddListener(ButtonFBLogout);
		}

		if (BtnTakeScreenshot!=null)
		{
			BtnTakeScreenshot.onClick.AddListener(FBTakeScreenshot);
		}


		// Scenes with neither container only initialize and read the score without a login prompt;
		// scenes with either go through FBInitWithLogin, which asks for login or permission when
		// missing.
		if ((this.Leaderboard == null) && (Invites == null)) 
		{
			FBInit ();
		}
		else
		{
			FBInitWithLogin();
		}
	}

	void OnDestroy() 
	{
	}


	void Log(string str_log)
	{
	}

	/// <summary>
	/// Polls every 0.1 s until FB.IsLoggedIn turns false, then refreshes the UI; while the flag
	/// stays true the loop keeps waiting as long as this object runs coroutines.
	/// </summary>
	IEnumerator CheckForSuccussfulLogout( )
	{
		while(FB.IsLoggedIn)
		{
			yield return new WaitForSeconds( 0.1f );
		}	
		CheckConnectionToFB();
	}

	public void ButtonFBLogout()
	{
		Log("ButtonFBLogout");
		FB.LogOut();

		// Polling is used in place of an immediate CheckConnectionToFB so the UI updates only once
		// the logged-in flag has actually dropped.
		StartCoroutine(CheckForSuccussfulLogout());
	}

	public void ButtonFBInit()
	{
		FBInitWithLogin();
	}


	public void ButtonFBLeaderboard()
	{
		SceneManager.LoadScene("Leaderboard");
	}

	public void FBLog(string log, float? val = default(float?), Dictionary<string, object> param = null)
	{
		try 
		{
			FB.LogAppEvent(log,val,param);
		}
		catch(Exception e)
		{
			Log("error: "+e.Message);
		}	
	}

	/// <summary>
	/// When the SDK is already initialized this reads the score and refreshes the UI at once;
	/// otherwise FB.Init runs FBInitCallback later, which does the same. Neither path prompts for
	/// login.
	/// </summary>
	public void FBInit ()
	{
		if (FB.IsInitialized) 
		{
			FBUserScore();

			CheckConnectionToFB();
		} 
		else 
		{
			FB.Init (FBInitCallback, FBOnHideUnity);
		}
	}

	/// <summary>
	/// Same shape as FBInit, but once initialized it goes through FBAfterInit, which starts a login
	/// when the user is logged out or lacks the permission.
	/// </summary>
	public void FBInitWithLogin()
	{
		Log("FBInitWithLogin IsInitialized:"+FB.IsInitialized+" IsLoggedIn:"+FB.IsLoggedIn);
		if (!FB.IsInitialized) 
		{
			FB.Init (FBInitWithLoginCallback, FBOnHideUnity);
		}
		else
		{
			FBAfterInit();
			CheckConnectionToFB();
		}
	}

	/// <summary>
	/// Clears the sprite when logged out; otherwise requests a 150x150 square picture and builds a
	/// sprite covering the whole returned texture with a centered pivot.
	/// </summary>
	public void GetUserProfile(Image img_avatar)
	{
		if (FB.IsLoggedIn==false)
		{
			img_avatar.sprite = null;
			return;
		}
		try 
		{
			FB.API("me/picture?type=square&width=150&height=150",HttpMethod.GET,
				(IGraphResult g_result) =>
				{
				img_avatar.GetComponent<Image>().sprite = Sprite.Create(g_result.Texture , 	new Rect(0,0,g_result.Texture.width,g_result.Texture.height) , new Vector2(0.5f,0.5f)); 
				});
		}
		catch(Exception e)
		{
			Log("error: "+e.Message);
		}	
	}

	public void FBInvite()
	{
		try 
		{
			// A null or malformed FBAppUrl makes the Uri constructor throw, which is caught and
			// logged below.
			FB.Mobile.AppInvite(new Uri(FBAppUrl), null,FBInviteCallback);
		}
		catch(Exception e)
		{
			Log("error: "+e.Message);
		}	
	}

	void FBInviteCallback(IAppInviteResult result)
	{
		// Some platforms return the empty string instead of null.
		if (result.Cancelled)
		{
			Log("Invite cancelled.");
		}
		else if (!string.IsNullOrEmpty (result.Error)) 
		{
			Log("Error in Invite"+result.Error);
		}
		else
		{
			Log("Invite was successful: " + result.RawResult);
		}
	}

	//https://developers.facebook.com/docs/unity/reference/current/FB.API	/me/invitable_friends
	//https://developers.facebook.com/docs/graph-api/reference/user/invitable_friends

	public void FBInvitableFriends()
	{
		// Requests up to 100 invitable friends with id, name and a 128x128 picture; each becomes
		// an invite row numbered from 1, and passing the picture URL lets LoadImage download the
		// avatar with no second Graph call. A null result or one without "data" adds no rows.
		FB.API("/me/invitable_friends?fields=id,name,picture.width(128).height(128)&limit=100",HttpMethod.GET,
			(IGraphResult g_result) =>
			{
				Debug.Log("FB: RawResult: " + g_result.RawResult);
				IDictionary<string, object> resultDictionary = g_result.ResultDictionary;
				List<string> list_users = new List<string>();
				int i = 1;
				if (resultDictionary == null || !resultDictionary.ContainsKey("data"))
				{
					return;
				}

				// The casts follow the parsed JSON shape: "data" is a list of dictionaries, each
				// holding picture.data.url; a missing key throws inside this callback.
				List<object> users = (List<object>) resultDictionary["data"];
				foreach (object userObj in users) 
				{
					Dictionary<string, object> user = (Dictionary<string, object>) userObj;

					Dictionary<string, object> user_pic = (Dictionary<string, object>)(user["picture"]);
					Dictionary<string, object> data = (Dictionary<string, object>)(user_pic["data"]);
					string url = data["url"].ToString();
					Debug.Log("FB: user:" + user["name"] + " id:" + user["id"]+ " url:" + url);
					AddItem(Invites, PrefabFBItemInvite,user["name"].ToString(),"000", ""+i, user["id"].ToString(), url);
					list_users.Add(user["id"].ToString());
					i++;
				}
			}
		);
	}
	/// <summary>
	/// Collects UserId from each child of Invites whose Toggle is on, skipping children without a
	/// Toggle. With MinFriends 5, four toggled rows show the message and five call Invite with
	/// those five ids.
	/// </summary>
	public void ButtonCheck()
	{
		if (Invites!=null) 
		{
			List<string> list_users = new List<string>();

			Log("childCount: " + Invites.transform.childCount);
			for (int i = 0; i < Invites.transform.childCount; i++) 
			{
				Transform item = Invites.transform.GetChild(i);
				var toggle = item.GetComponent<Toggle>();
				if (toggle!=null) 
				{
					if (toggle.isOn) 
					{
						// Rows with a Toggle are expected to carry FacebookInviteData, which
						// AddItem fills with the row's id.
						FacebookInviteData fb_inv_data = item.GetComponent<FacebookInviteData>();
						Log("UserId: " + fb_inv_data.UserId);
						
						list_users.Add(fb_inv_data.UserId);
					}

				}
			}

			if (list_users.Count >= MinFriends) 
			{
				Invite(list_users);
			} 
			else 
			{
				MenuMessage mm = MenuMessage.FindMenuMessage();
				if (mm!=null) 
				{
					mm.ShowMessage("Please select at least "+MinFriends+" friends :(",false,false,true,(int btn_num)=>
						{
							Debug.Log("Btn: "+btn_num);
							mm.Close();
						}
					);
				}
			}
		}
	}
	/// <summary>
	/// Sends an app request to the listed ids. On success the result's "to" field is passed as a
	/// string to BrasariaApi.Instance.Invitation and this manager's GameObject is deactivated;
	/// cancellation or error shows the same message as ButtonCheck.
	/// </summary>
	public void Invite(List<string> l_u)
	{
		FB.AppRequest
		(
			"This game is awesome, join me. ", 
			l_u, null,
			null, null,
			null, null,
        	(IAppRequestResult result) =>
			{
				Debug.Log("FB: rawresult; " + result.RawResult);
				if (!result.Cancelled && string.IsNullOrEmpty(result.Error)) 
				{
					string s_to = result.ResultDictionary["to"].ToString();
					Debug.Log("FB: to# " + s_to);

					//on this step we should save those data to our server,
					//to give points to those players on mobile
					if (BrasariaApi.Instance!=null) 
					{
						BrasariaApi.Instance.Invitation(s_to);
					}

					gameObject.SetActive(false);
				}
				else
				{
					MenuMessage mm = MenuMessage.FindMenuMessage();
					if (mm!=null) 
					{
						mm.ShowMessage("Please select at least "+MinFriends+" friends :(",false,false,true,(int btn_num)=>
							{
								Debug.Log("Btn: "+btn_num);
								mm.Close();
							}
						);
					}
				}
			}
		);
	}

	/// <summary>
	/// Instantiates PrefabItem under ParentObj and fills the TextUser, TextScore, TextPlace and
	/// ImageAvatar children where present; rows with no id are skipped. A null name is fetched by
	/// id through the Graph API, and a null img_url fetches the picture by id instead of
	/// downloading it; the player's own row gets the highlight color on each text.
	/// </summary>
	public void AddItem(GameObject ParentObj, GameObject PrefabItem, string name, string score, string place, string user_id, string img_url = null)
	{
		if (ParentObj==null)
			return;
		if (string.IsNullOrEmpty(user_id))
			return;
		GameObject go = (GameObject)GameObject.Instantiate(PrefabItem,ParentObj.transform);

		// Resets scale after instantiating under the parent, as the existing note explains.
		go.transform.localScale = Vector3.one;//Note: Just a work around because somewhy scale is getting smaller after Instantiate

		// FindChild matches direct children by name, so the prefab needs these as direct children
		// or the matching part stays unset.
		Transform text_user = go.transform.FindChild("TextUser");
		Transform text_score = go.transform.FindChild("TextScore");
		Transform text_place = go.transform.FindChild("TextPlace");
		Transform img_avatar = go.transform.FindChild("ImageAvatar");

		FacebookInviteData fb_inv_data = go.GetComponent<FacebookInviteData>();
		if (fb_inv_data!=null) 
		{
			// Storing the id on the row lets ButtonCheck read it back when the row is toggled.
			fb_inv_data.UserId = user_id;
		}

		if (text_score!=null) 
		{
			text_score.GetComponent<Text>().text = score;

			//Text highlight
			if (UserId ==user_id)
				text_score.GetComponent<Text>().color = new Color32(255,215,0,255);
		}
		if (text_user!=null) 
		{
			if (name!=null) 
			{
				text_user.GetComponent<Text>().text = name;
			} 
			else 
			{
				try 
				{
					// The name arrives asynchronously, so the text stays as the prefab left it
					// until the callback runs.
					FB.API("?id="+user_id,HttpMethod.GET,
						(IGraphResult g_result) =>
						{
							text_user.GetComponent<Text>().text = g_result.ResultDictionary["name"].ToString();
						}
					);
				}
				catch(Exception e)
				{
					Log("error: "+e.Message);
				}	
			}

			//Text highlight
			if (UserId ==user_id)
				text_user.GetComponent<Text>().color = new Color32(255,215,0,255);
		}
		if (text_place!=null) 
		{
			text_place.GetComponent<Text>().text = place;

			//Text highlight
			if (UserId ==user_id)
				text_place.GetComponent<Text>().color = new Color32(255,215,0,255);
		}
		if (img_avatar!=null) 
		{
			try 
			{
				if (img_url!=null) 
				{
					StartCoroutine (LoadImage (img_url, img_avatar.GetComponent<Image> ()));
				} else
				{
					// The sprite rectangle is fixed at 128x128, the size asked for in the query.
					FB.API(user_id+"/picture?width=128&height=128",HttpMethod.GET,
						(IGraphResult g_result) =>
						{
						img_avatar.GetComponent<Image>().sprite = Sprite.Create(g_result.Texture , 	new Rect(0,0,128,128) , new Vector2(0.5f,0.5f)); 
						});
				}
			}
			catch(Exception e)
			{
				Log("error: "+e.Message);
			}	
		}
	}

	/// <summary>
	/// Calls CheckConnectionToFB only when the login state differs from the last snapshot, then
	/// updates the snapshot.
	/// </summary>
	void CheckFB()
	{
		if (FB.IsLoggedIn!=last_is_logged_in) 
		{
			last_is_logged_in = FB.IsLoggedIn;

			CheckConnectionToFB();
		}
	}

	//Leaderboard

	public void AddItemLeaderboard(string name, string score, string place, string user_id, string img_url = null)
	{
		// Builds a row like AddItem but always under Leaderboard from PrefabFBItemScore, sets no
		// FacebookInviteData, and highlights the name only when it is fetched by id.
		if (Leaderboard==null)
			return;
		if (string.IsNullOrEmpty(user_id))
			return;
		GameObject go = (GameObject)GameObject.Instantiate(PrefabFBItemScore,Leaderboard.transform);

		go.transform.localScale = Vector3.one;//Note: Just a work around because somewhy scale is getting smaller after Instantiate

		Transform text_user = go.transform.FindChild("TextUser");
		Transform text_score = go.transform.FindChild("TextScore");
		Transform text_place = go.transform.FindChild("TextPlace");
		Transform img_avatar = go.transform.FindChild("ImageAvatar");

		if (text_score!=null) 
		{
			text_score.GetComponent<Text>().text = score;

			//Text highlight
			if (UserId ==user_id)
				text_score.GetComponent<Text>().color = new Color32(255,215,0,255);
		}
		if (text_user!=null) 
		{
			if (name!=null) 
			{
				text_user.GetComponent<Text>().text = name;
			} 
			else 
			{
				if (string.IsNullOrEmpty(user_id))
				{
					text_user.GetComponent<Text>().text = string.Empty;
				}
				else
				{
					try 
					{
						FB.API("?id="+user_id,HttpMethod.GET,
							(IGraphResult g_result) =>
							{
								text_user.GetComponent<Text>().text = g_result.ResultDictionary["name"].ToString();
							}
						);
					}
					catch(Exception e)
					{
						Log("error: "+e.Message);
					}

					//Text highlight
					if (UserId ==user_id)
						text_user.GetComponent<Text>().color = new Color32(255,215,0,255);
				}
			}
		}
		if (text_place!=null) 
		{
			text_place.GetComponent<Text>().text = place;

			//Text highlight
			if (UserId ==user_id)
				text_place.GetComponent<Text>().color = new Color32(255,215,0,255);
		}
		if (img_avatar!=null) 
		{
			try 
			{
				if (img_url!=null) 
				{
					StartCoroutine (LoadImage (img_url, img_avatar.GetComponent<Image> ()));
				}
				else
				{
					if (string.IsNullOrEmpty(user_id))
					{
						img_avatar.gameObject.SetActive(false);
					}
					else
					{
						FB.API(user_id+"/picture?width=128&height=128",HttpMethod.GET,
							(IGraphResult g_result) =>
							{
							img_avatar.GetComponent<Image>().sprite = Sprite.Create(g_result.Texture , 	new Rect(0,0,128,128) , new Vector2(0.5f,0.5f)); 
							});
					}
				}
			}
			catch(Exception e)
			{
				Log("error: "+e.Message);
			}	
		}
	}
	/// <summary>
	/// Downloads url with WWW, waits for it, and on success builds a sprite from the full texture;
	/// on error img keeps its old sprite. The request is disposed either way.
	/// </summary>
	IEnumerator LoadImage(string url, Image img)
	{
		Texture2D t =null;

		WWW www = new WWW(url);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			t = www.texture;

			img.sprite = Sprite.Create(t , new Rect(0,0,t.width,t.height) , new Vector2(0.5f,0.5f)); 
		}
		www.Dispose();
		www = null;
	}

	//Facebook callbacks 

	private void FBAfterInit()
	{
		// Activates the app session, then logs in with the needed permission when logged out or
		// lacking it; otherwise loads data right away. After a login, AuthCallback runs FBAction.
		Log("FBAfterInit");
		FB.ActivateApp();
		if (!FB.IsLoggedIn || !CheckPermissions())
		{
			FBPermissions ();
		} else {
			FBAction ();
		}
	}

	/// <summary>
	/// Syncs the UI with the login state. The connect button is shown until the SDK is initialized,
	/// logged in and holds the permission; logout, screenshot and EnableIfLogin objects are shown
	/// only when logged in, DisableIfLogin the reverse. The avatar is reloaded and the name cleared
	/// on logout; the name itself comes from GetUserScoreCallBack.
	/// </summary>
	private void CheckConnectionToFB()
	{
		Log("CheckConnectionToFB");
		try 
		{
			AccessToken access_token = AccessToken.CurrentAccessToken;
			if (access_token!=null) 
			{
				SetUserId(access_token.UserId);
			}

			if (BtnConnectWithFB!=null)
			{
				// The && short-circuit means CheckPermissions, which reads the current access
				// token, runs only once initialized and logged in.
				bool show_btn = (FB.IsInitialized && FB.IsLoggedIn && CheckPermissions());
				BtnConnectWithFB.gameObject.SetActive(show_btn == false);
			}
			if (BtnLogoutFB!=null)
				BtnLogoutFB.gameObject.SetActive(FB.IsLoggedIn);

			if (BtnTakeScreenshot!=null)
				BtnTakeScreenshot.gameObject.SetActive(FB.IsLoggedIn);

			if (EnableIfLogin!=null && EnableIfLogin.Length > 0){
				foreach (GameObject go in EnableIfLogin)
				{
					if (go!=null) 
					{
						go.SetActive(FB.IsLoggedIn);
					}
				}
			}
			if (DisableIfLogin!=null && DisableIfLogin.Length > 0){
				foreach (GameObject go in DisableIfLogin)
				{
					if (go!=null) 
					{
						go.SetActive(!FB.IsLoggedIn);
					}
				}
			}

			if (UserAvatar!=null) 
			{
				GetUserProfile(UserAvatar);
			}

			if (UserName!=null) 
			{
				if (FB.IsLoggedIn==false)
				{
					UserName.text = string.Empty;
				}
			}
		}
		catch(Exception e)
		{
			Log("error "+e.Message);
		}
	}

	private bool CheckPermissions()
	{
		return CheckPermissions(ReadPermissions ? "user_friends" : "publish_actions");
	}

	/// <summary>
	/// Scans the token's permissions for an exact match and returns true if any entry equals prem.
	/// </summary>
	private bool CheckPermissions(string prem)
	{
		bool perm = false;

		Log("CheckPermissions");
		var perms = AccessToken.CurrentAccessToken.Permissions;
		foreach (string p in perms) 
		{
			Log("Permissions: "+p);
			if (p == prem)
				perm = true;
		}
		return perm;
	}

	/// <summary>
	/// The login call both logs in and asks for the permission; its result goes to AuthCallback.
	/// </summary>
	private void FBPermissions()
	{
		Log("FBPermissions");
		try
		{
			if (ReadPermissions)
			{
				var perms = new List<string>(){"user_friends"};
				FB.LogInWithReadPermissions(perms, AuthCallback);
			}
			else
			{
				var perms = new List<string>(){"publish_actions"};
				FB.LogInWithPublishPermissions(perms, AuthCallback);
			}
		}
		catch(Exception e)
		{
			Debug.LogError("FB: error: " + e.Message);
		}

	}

	/// <summary>
	/// On login, stores the user id and loads data through FBAction; on cancel it only refreshes.
	/// The refresh runs in both cases so the buttons match the new state.
	/// </summary>
	private void AuthCallback (ILoginResult result) 
	{
		Log("AuthCallback IsInitialized:"+FB.IsInitialized+" IsLoggedIn:"+FB.IsLoggedIn);
		if (FB.IsLoggedIn) 
		{
			AccessToken access_token = AccessToken.CurrentAccessToken;
			SetUserId(access_token.UserId);

			var perms = access_token.Permissions;
			foreach (string p in perms) 
			{
				Log("prem: "+p);
			}
				
			FBAction ();
		} 
		else 
		{
			Log("User cancelled login");
		}

		CheckConnectionToFB();
	}

	/// <summary>
	/// The score is always requested; the leaderboard and invite lists load only when their
	/// containers are assigned.
	/// </summary>
	private void FBAction()
	{
		Log("FBAction");
		FBUserScore();

		if (Leaderboard!=null) 
		{
			FBGlobalScore();
		}
		if (Invites!=null) 
		{
			FBInvitableFriends();
		}
	}

	//Facebook Scores

	public void FBGlobalScore()
	{
		// Leaderboard data comes from BrasariaApi.Instance, not the Graph API. Each item is added
		// with a null name and no image URL, so AddItemLeaderboard fetches name and picture per
		// row by fb_user_id, and row_number becomes the place.
		Log("FBGlobalScore");
		if (FB.IsInitialized && FB.IsLoggedIn && BrasariaApi.Instance!=null) 
		{
			BrasariaApi.Instance.GetGlobalScore
			(
				(BrasariaApiLeaderboard global_leaderboard)=>
				{
					foreach (BrasariaApiLeaderboardItem item in global_leaderboard.leaderboard)
					{
						AddItemLeaderboard(null, "" + item.score, "" + item.row_number,item.fb_user_id);
					}
				}

			);
		}
	}

	/// <summary>
	/// Reads the player's score only when the permission chosen by ReadPermissions is held.
	/// </summary>
	public void FBUserScore()
	{
		if (FB.IsInitialized && FB.IsLoggedIn && CheckPermissions()) 
		{
			FB.API("/me/scores",HttpMethod.GET, GetUserScoreCallBack);
		}
	}

	/// <summary>
	/// Posts to the Graph API only with publish_actions and a higher score: with 120 known, 150 is
	/// posted and 100 is not; with -1 any score goes. BrasariaApi gets every score regardless, and
	/// UserScore is not changed here.
	/// </summary>
	public void FBUserScore(int score)
	{
		if (FB.IsInitialized && FB.IsLoggedIn && CheckPermissions("publish_actions")) 
		{
			if (UserScore < 0 || UserScore < score) //posting the new user score for our mobile game, will post only higher score
			{
				var scoreData = new Dictionary<string, string>();
				scoreData.Add("score", ""+score);

				FB.API("/me/scores",HttpMethod.POST, PostUserScoreCallBack, scoreData);
			}
		}

		if (BrasariaApi.Instance!=null) 
		{
			BrasariaApi.Instance.UserScore(score);
		}
	}

	private void PostUserScoreCallBack(IResult result)
	{
	}

	/// <summary>
	/// Takes the first "data" entry as the player's score: {"data":[{"score":42,"user":{...}}]}
	/// sets UserScore to 42 and UserName from user.name. An empty list leaves UserScore as it was;
	/// missing keys or a failed parse are caught.
	/// </summary>
	private void GetUserScoreCallBack(IResult result)
	{
		try 
		{
			Log("RawResult: " + result.RawResult);
			var resultDictionary = result.ResultDictionary ["data"] as List<object>;
			if(resultDictionary.Count>0)
			{
				var t = resultDictionary[0] as Dictionary<string,object>;
				var user = (Dictionary<string,object>)t["user"];
				UserScore = int.Parse(t["score"].ToString());
				Log("UserScore " + UserScore);
				if (UserName!=null) 
				{
					UserName.text = user["name"].ToString();
				}
			}
			else
			{
				Log("No scores");
			}
		}
		catch(Exception e)
		{
			Log("error " +e.Message);
		}
	}

	/// <summary>
	/// Turns each "data" entry into a leaderboard row ranked by list order from 1, with the entry's
	/// user name and id.
	/// </summary>
	private void GetGlobalScoresCallback(IResult result)
	{
		try 
		{
			Log("RawResult- " + result.RawResult);
			var resultDictionary = result.ResultDictionary ["data"] as List<object>;
			int i = 1;
			foreach (object achievementObj in resultDictionary) 
			{
				var t = achievementObj as Dictionary<string,object>;
				var user = (Dictionary<string,object>)t["user"];
				Log("score "+t["score"]+ " name:"+user["name"]);

				AddItemLeaderboard(user["name"].ToString(),t["score"].ToString(), ""+i, user["id"].ToString());//user_id
				i++;
			}
		}
		catch(Exception e)
		{
			Log("error " +e.Message);
		}
	}

	/// <summary>
	/// Callback for FB.Init started by FBInitWithLogin; the refresh runs whether or not
	/// initialization succeeded.
	/// </summary>
	private void FBInitWithLoginCallback()
	{
		Log("FBInitCallback "+ FB.IsInitialized +" IsLoggedIn: " + FB.IsLoggedIn);
		if(FB.IsInitialized) 
		{
			FBAfterInit();
		} else 
		{
			Log("Failed to Initialize the Facebook SDK");
		}
		CheckConnectionToFB();
	}

	/// <summary>
	/// Callback for FB.Init started by FBInit; reads the score without prompting for login.
	/// </summary>
	private void FBInitCallback ()
	{
		Log("FBInitCallback "+ FB.IsInitialized +" IsLoggedIn: " + FB.IsLoggedIn);

		if(FB.IsInitialized) {
			FBUserScore();
		} else {
			Log("Failed to Initialize the Facebook SDK");
		}

		CheckConnectionToFB();
	}

	/// <summary>
	/// Freezes game time while the SDK hides the game and sets it to 1 when shown, not to any
	/// earlier value.
	/// </summary>
	private void FBOnHideUnity (bool isGameShown) 
	{
		if (!isGameShown) {
			// Pause the game - we will need to hide
			Time.timeScale = 0;
		} else {
			// Resume the game - we're getting focus again
			Time.timeScale = 1;
		}
	}

	public void OnLogoutComplete(bool did_complete)
	{
		Log("OnLogoutComplete");
	}

	public void FBTakeScreenshot()
	{
		StartCoroutine (TakeScreenshot());
	}

	IEnumerator TakeScreenshot()
	{
		// Waiting for the end of the frame lets rendering finish before ReadPixels copies the
		// screen.
		yield return new WaitForEndOfFrame();
		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();

		byte[] screenshot = tex.EncodeToPNG();
		// The PNG bytes are already encoded, so the texture can be destroyed before the upload.
		Destroy(tex);

		WWWForm wwwForm = new WWWForm();
		wwwForm.AddBinaryData("image", screenshot, "InteractiveConsole.png");
		// The caption holds the product name and store links, joined by CRLF line breaks.
		wwwForm.AddField("message", Application.productName+"\r\nAndroid: https://android-store.example/apps/game\r\niOS: https://ios-store.example/apps/game");
		FB.API("me/photos", HttpMethod.POST, ScreenShotCallback, wwwForm);
	}

	private void ScreenShotCallback(IResult result)
	{
		try 
		{
			Log("RawResult- " + result.RawResult);
		}
		catch(Exception e)
		{
			Log("error " +e.Message);
		}
	}


	//Adding support for Global User ID.
	private void SetUserId(string user_id)
	{
		Log("UserId: "+user_id);
		// Kept locally for row highlighting and forwarded to BrasariaApi.SetFBUserId.
		this.user_id = user_id;

		BrasariaApi.SetFBUserId(user_id);
	}
}
