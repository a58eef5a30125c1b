/*
 * Backs one world card. InitFromGameWorld fills in the image, the name and the product id.
 * SelectWorld then either opens the level menu, shows the friend-invite prompt first, or starts a
 * purchase. Purchase results come through the PurchaseManager events subscribed in Start, and a
 * successful purchase of this card's product opens the level menu for its world.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

public class MenuSelectWorld : MonoBehaviour {
    public Image img;
    public Text textWorldName;
    public Text textButtonSelectWorld;
    public int worldNum;

    PurchaseManager pm;
    string in_app;
    bool p;
    GameWorld gm;
    MenuInviteFriends mif;

    public string inApp {
        get {
            return in_app;
        }
        set {
            in_app = value;
            // An empty id means a free world and leaves the label as it is on the prefab.
            // Otherwise the PlayerPrefs entry for the id decides between BUY and SELECT.
            if (!string.IsNullOrEmpty(inApp)) {
                if (PlayerPrefs.GetString(inApp) != "purchased") {
                    textButtonSelectWorld.text = "BUY";
                } else {
                    textButtonSelectWorld.text = "SELECT";
                }
            }
        }
    }

    public string strImg {
        set {
            img.sprite = Resources.Load(value, typeof(Sprite)) as Sprite;
        }
    }

    public string worldName {
        set {
            textWorldName.text = value;
        }
    }

    void Start() {
        pm = PurchaseManager.PurchaseManagerFind();

        pm.OnFailed += OnFailed;
        pm.OnSuccess += OnSuccess;
    }

    public void InitFromGameWorld(GameWorld gm, int worldNum, MenuInviteFriends mif) {
        inApp = gm.inApp;
        worldName = gm.name;
        strImg = gm.imgPath;
        this.worldNum = worldNum;
        this.gm = gm;
        this.mif = mif;
    }

    public void SelectWorld() {
        if (string.IsNullOrEmpty(inApp) || PlayerPrefs.GetString(inApp) == "purchased") {
            // The invite prompt appears only while the world's ".Invite" PlayerPrefs entry is 0 or
            // missing. Its callback runs UnlockLevelForInvite(15) before it opens the level menu.
            if (gm.isAvailableForInvite && PlayerPrefs.GetInt(gm.name + ".Invite") == 0) {
                mif.ShowInvite(() => {
                    gm.UnlockLevelForInvite(15);
                    GameController.worldNum = worldNum;
                    SceneManager.LoadScene("MenuSelectLevel");
                });
            } 
            else {                
                GameController.worldNum = worldNum;
                SceneManager.LoadScene("MenuSelectLevel");
            }
        } else {
            pm.BuyProductID(inApp);
        }
    }

    public void OnFailed(Product i, PurchaseFailureReason p) {
    }

    public void OnSuccess(PurchaseEventArgs e) {
        // Every card subscribes to the same manager, so the product id decides which card reacts.
        if (string.Equals(e.purchasedProduct.definition.id, inApp, System.StringComparison.Ordinal)) {
            GameController.worldNum = worldNum;
            SceneManager.LoadScene("MenuSelectLevel");
        }
    }
}
