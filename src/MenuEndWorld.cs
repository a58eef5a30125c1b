/*
 * Shows the panel offered when a world ends and moves the player on to the next level. A world
 * tied to an in-app product counts as owned when PlayerPrefs holds "purchased" under that product
 * id; otherwise the button reads BUY and starts a purchase. Start subscribes to the purchase
 * manager, so a later successful purchase of the matching product refreshes the label and
 * continues through SelectWorld.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;

public class MenuEndWorld : MonoBehaviour {
    #region Params
    public Image img;
    public Text textWorldName, textButtonSelectWorld;
    public int worldNum;
    private string in_app;
    private bool p = false;
    private AllLevelsXML alx;
    private PurchaseManager pm;
    #endregion
    
    #region Hooks
    public string inApp {
        get{return in_app;}
        set{
            in_app = value;
            RefreshButtonName();
        }
    }
    public string strImg {
        set{
            // Loads a sprite from Resources at that path; if none is found the image gets a null
            // sprite.
            img.sprite = Resources.Load(value, typeof(Sprite)) as Sprite;
        }
    }
    public string worldName {
        set {
            Debug.Log("wn:"+value);
           textWorldName.text = value;
        }
    }
    #endregion

    void OnEnable() {
    }

    void OnDisable() {
    }

    // Use this for initialization
    void Start () {
        alx = AllLevelsXML.Load();
        pm = PurchaseManager.PurchaseManagerFind();
        pm.OnFailed += OnFailed;
        pm.OnSuccess += OnSuccess;
    }

    public void SelectWorld() {
        Debug.Log("worldNum: "+GameController.worldNum+", "+GameController.levelNum);
        // An empty product id means the world is free, so the player goes straight to the game
        // scene.
        if (string.IsNullOrEmpty(inApp) || PlayerPrefs.GetString(inApp)=="purchased") {
            GameController.NextLevel();
            gameObject.SetActive(false);
            MenuLoading.Instance.LoadScene("GameScene",true);
        } else {
            pm.BuyProductID(inApp);
        }
    }

    public void ButtonNoThanks() {
        GameController.NextLevel();
        gameObject.SetActive(false);
        MenuLoading.Instance.LoadScene("GameScene",true);
    }

    public void RefreshButtonName() {
        // With no product id the label keeps whatever text it already has.
        if (!string.IsNullOrEmpty(inApp)) {
            if (PlayerPrefs.GetString(inApp)!="purchased") {
                textButtonSelectWorld.text = "BUY";
            } else {
                textButtonSelectWorld.text = "SELECT";
            }
        }
    }

    public void OnFailed(Product i, PurchaseFailureReason p) {
        Debug.Log("OnFailed");
    }
    public void OnSuccess(PurchaseEventArgs e) {
        // Ordinal comparison, so only an exact, case-sensitive id match continues.
        if (string.Equals(e.purchasedProduct.definition.id, inApp, System.StringComparison.Ordinal)) {
            Debug.Log("OnSuccess");
            for (int i=0;i<alx.worlds.Count;i++)
            {
                if (alx.worlds[i].inApp==e.purchasedProduct.definition.id)
                {
                    worldNum = i;
                    RefreshButtonName();
                    SelectWorld();
                }
            }
        }
    }
}
