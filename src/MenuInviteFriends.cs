/*
 * Runs the invite-friends panel. ShowInvite stores a completion callback and activates the panel;
 * OnEnable then makes sure the player is logged in with the user_friends permission and fetches up
 * to 50 invitable friends from the Graph API, adding one toggle item per friend under Invites.
 * ButtonCheck collects the toggled friends' ids and, if there are at least MinFriends, sends an
 * app request; on success the callback runs and the panel closes. A dot animation driven by
 * InvokeRepeating shows while the list loads.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;

public class MenuInviteFriends : MonoBehaviour
{
	#region Params
    public Text TextLoading;
    public GameObject Invites;
    public GameObject PrefabFBItemInvite;
    public delegate void OnCompleteAction();
    /// <summary>
    /// Set by ShowInvite and run after a successful request; any exception it throws is logged so
    /// the panel still closes.
    /// </summary>
    public OnCompleteAction OnComplete;
    public int MinFriends = 5;

    private string user_id;
    /// <summary>
    /// Counts animation ticks; its value modulo 4 gives the number of dots.
    /// </summary>
    private int cnt_loading;
    /// <summary>
    /// Set only after a list is parsed, so later enables reuse the items already built, while a
    /// failed fetch is retried on the next enable.
    /// </summary>
    private bool is_loaded;
    #endregion

    #region Properties
    /// <summary>
    /// Items whose id equals this value are drawn in gold in AddItem.
    /// </summary>
    public string UserId{get{return user_id;}}
    #endregion

    #region Start and Update
    // Use this for initialization
    void Start ()
    {
        
    }
    // Update is called once per frame
    void Update ()
    {
        
    }
    void OnEnable()
    {
        // Without the controller neither login nor the friend fetch can run, so the panel stays
        // empty.
        if (FacebookController.Instance == null) {
            Debug.LogError("FB: FacebookController error");
            return;
        }
        if (FB.IsInitialized && FB.IsLoggedIn && FacebookController.Instance.CheckPermissions(FBPermissionsType.user_friends.ToString())) {
            FBInvitableFriends();
        } else {
            FacebookController.Instance.FBLogin(() => {
                FBInvitableFriends();
            });
        }
    }
    #endregion

    void Loading()
    {
        TextLoading.text = "Loading";
        // Ticks 0 to 3 give zero to three dots, then tick 4 starts over at plain Loading.
        for (int i=0; i<cnt_loading%4; i++) {
            TextLoading.text += ".";
        }
        cnt_loading++;
    }
    public void StartLoading()
    {
        TextLoading.gameObject.SetActive(true);
        // The first tick comes after one second, then every 0.3 seconds until StopLoading cancels
        // it.
        InvokeRepeating("Loading",1f, 0.3f);
    }
    public void StopLoading()
    {
        CancelInvoke("Loading");
        TextLoading.gameObject.SetActive(false);
    }

    void Log(string str_log)
    {
    }

    public void ShowInvite(OnCompleteAction OnComplete)
    {
        this.OnComplete = OnComplete;
        gameObject.SetActive(true);
    }    

    #region FacebookFriends
    public void FBInvitableFriends()
    {
        // Guards against adding a second copy of the list.
        if (is_loaded) return;
        StartLoading();
        Log("BEGIN");
        // Asks for at most 50 friends with 128x128 pictures; each avatar URL comes back nested at
        // picture.data.url.
        FB.API("/me/invitable_friends?fields=id,name,picture.width(128).height(128)&limit=50", HttpMethod.GET, (IGraphResult g_result) =>
        {
            Log("RawResult: "+g_result.RawResult);
            var dict = g_result.ResultDictionary;
            List<string> l_fr = new List<string>();
            int i=1;
            // A response with no data entry stops the animation without setting is_loaded.
            if (dict == null || !dict.ContainsKey("data")) {
                StopLoading();
                return;
            }
            List<object> data = (List<object>)dict["data"];
            foreach (var row in data)
            {
                var row_data = (Dictionary<string,object>)row;
                Dictionary<string,object> picture = (Dictionary<string,object>)row_data["picture"];
                Dictionary<string,object> data1 = (Dictionary<string,object>)picture["data"];
                string url = data1["url"].ToString();
                Log("FB: user:"+row_data["name"].ToString()+" id:"+row_data["id"].ToString()+" url:"+url);
                // Score is a fixed 000 placeholder and place is the 1-based position in the
                // response.
                AddItem(Invites, PrefabFBItemInvite, 
                                    row_data["name"].ToString(), 
                                    "000", 
                                    i.ToString(), 
                                    row_data["id"].ToString(),
                                    url);
                l_fr.Add(row_data["id"].ToString());
                i++;
            }
            StopLoading();
            is_loaded = true;
        });
        Log("END");
    }

    public void ButtonCheck()
    {
        if (Invites != null) {
            List<string> l_u = new List<string>();
            Log("childCount: "+Invites.transform.childCount);
            // Only children whose Toggle is on count; the id comes from their FacebookInviteData.
            foreach (Transform child in Invites.transform)
            {
                Toggle tgl = child.GetComponent<Toggle>();
                if (tgl != null && tgl.isOn) {
                    FacebookInviteData cr = child.GetComponent<FacebookInviteData>();
                    Log("UserId: "+cr.UserId);
                    l_u.Add(cr.UserId);
                }
            }
            // With MinFriends 5, selecting 3 friends shows the message and sends nothing.
            if (l_u.Count >= MinFriends) {
                Invite(l_u);
            } else {
                MenuMessage mm = MenuMessage.FindMenuMessage();
                if (mm != null) {
                    mm.ShowMessage("Please select at least "+MinFriends+" friends :(", false, false, true, (int btn_num) => {
                                                Debug.Log("Btn: "+btn_num);
                                                mm.Close();
                                            });
                }
            }
        }
    }

    public void Invite(List<string> l_u)
    {
        FB.AppRequest(
            message: "This game is awesome, join me. ",
            to: l_u,
            filters: null,//    Filter range
            excludeIds: null,//    List<string>
            data: null,
            title: null,//    <String> dialog header
            callback: (IAppRequestResult result) => {
                // Success requires the dialog not to be cancelled and no error; the result's to
                // entry is then passed as a string to the API singleton, if one exists.
                if (!result.Cancelled && string.IsNullOrEmpty(result.Error)) {
                    var dict = result.ResultDictionary;
                    string to_u = dict["to"].ToString();
                    if (BrasariaApi.Instance != null) {
                        BrasariaApi.Instance.Invitation(to_u);
                    }
                    if (OnComplete != null)
                        try{OnComplete();}catch(System.Exception ex){Debug.LogError(ex.Message);}
                    gameObject.SetActive(false);
                } else {
                    // A cancelled or failed request shows the same minimum-friends message and
                    // leaves the panel open.
                    MenuMessage mm = MenuMessage.FindMenuMessage();
                    if (mm != null) {
                        mm.ShowMessage("Please select at least "+MinFriends+" friends :(", false, false, true, (int btn_num) => {
                                                    mm.Close();
                                                });
                    }
                }
            }
        );
    }

    public void AddItem(GameObject ParentObj, GameObject PrefabItem, string name, string score, string place, string user_id, string img_url = null)
    {
        // Nothing is created for a missing parent or an empty user id.
        if (ParentObj==null || string.IsNullOrEmpty(user_id)) { return; }
        GameObject item = (GameObject)Instantiate(PrefabItem, ParentObj.transform);
        item.transform.localScale = Vector3.one;
        
        // Each child is looked up by name; a missing child just skips its part.
        Transform text_user = item.transform.FindChild("TextUser");
        Transform text_score = item.transform.FindChild("TextScore");
        Transform text_place = item.transform.FindChild("TextPlace");
        Transform img_avatar = item.transform.FindChild("ImageAvatar");

        FacebookInviteData fid = item.GetComponent<FacebookInviteData>();
        if (fid != null) {
            fid.UserId = user_id;
        }

        if (text_score != null) {
            text_score.GetComponent<Text>().text = score;
            if (UserId == user_id) {
                text_score.GetComponent<Text>().color = new Color32(255,215,0,255);
            }
        }
        if (text_user != null) {
            if (name != null) {
                text_user.GetComponent<Text>().text = name;
            }
            else {
                // With no name given, the name is fetched by a separate Graph request and filled
                // in when it answers.
                try{
                    FB.API("?id="+user_id, HttpMethod.GET, (IGraphResult g_result) =>
                    {
                        var dict = g_result.ResultDictionary;
                        text_user.GetComponent<Text>().text = dict["name"].ToString();
                    });
                } catch(System.Exception e) {
                    Log("error: "+e.Message);
                }
            }
            
            if (UserId == user_id) {
                text_user.GetComponent<Text>().color = new Color32(255,215,0,255);
            }
        }
        if (text_place != null) {
            text_place.GetComponent<Text>().text = place;
            if (UserId == user_id) {
                text_place.GetComponent<Text>().color = new Color32(255,215,0,255);
            }
        }
        if (img_avatar != null) {
            try {
                // A known picture URL is downloaded by LoadImage; otherwise the picture is
                // requested from the Graph API and cut to a 128 by 128 sprite.
                if (img_url != null) {
                    StartCoroutine(LoadImage(img_url, img_avatar.GetComponent<Image>()));
                } else {
                    FB.API(user_id+"/picture?width=128&height=128", HttpMethod.GET, (IGraphResult g_result) =>
                    {
                        img_avatar.GetComponent<Image>().sprite = UnityEngine.Sprite.Create(g_result.Texture, new Rect(0, 0, 128, 128), new Vector2(0.5f, 0.5f));
                    });
                }
            }catch(System.Exception e){
                Log("error: "+e.Message);
            }
        }
    }
    #endregion

    #region IEnumerator
    /// <summary>
    /// Waits for the download, wraps the whole texture in a sprite with a centred pivot, then
    /// disposes the request.
    /// </summary>
    IEnumerator LoadImage(string url, Image img)
    {
        Texture2D t = null;
        WWW www = new WWW(url);
        yield return www;
        t = www.texture;
        img.sprite = UnityEngine.Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
        www.Dispose();
        www = null;
    }
    #endregion
}
