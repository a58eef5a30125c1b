/*
 * Lays out a horizontal carousel with one card for each active world in the level data, and slides
 * it one card at a time with the arrow buttons. idx is the index in l_msw of the card in view.
 * Slide moves every card 800 units with an eased motion, then updates idx and which arrows show.
 * While a slide runs, inProgress blocks new ones. The purchase callbacks find the world for a
 * product id and refresh that card's label. For a new purchase they also open that world's level
 * menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

public class MenuWorld : MonoBehaviour {
    public MenuSelectWorld mswPrefab;
    public MenuInviteFriends mif;
    public Button buttonL;
    public Button buttonR;
    public GameObject panel;
    public Image img;
    public float speed;

    List<MenuSelectWorld> l_msw;
    bool inProgress;
    int idx;
    AllLevelsXML alx;

    void Awake() {
        Application.targetFrameRate = 60;
    }

    void OnEnable() {

    }

    void OnDisable() {

    }

    void Start() {
        l_msw = new List<MenuSelectWorld>();
        alx = AllLevelsXML.Load();
        // idx is still 0 here, so this only hides the left arrow and shows the right one.
        CheckButtons();
        for (int i = 0; i < alx.worlds.Count; i++) {
            if (alx.worlds[i].isActive) {
                CreateMenuSelectWorld(i);
            }
        }
    }

    void CreateMenuSelectWorld(int i) {
        MenuSelectWorld msw = Instantiate(mswPrefab) as MenuSelectWorld;
        msw.transform.SetParent(panel.transform);
        msw.transform.localScale = Vector3.one;
        msw.InitFromGameWorld(alx.worlds[i], i, mif);
        RectTransform rt = msw.GetComponent<RectTransform>();
        rt.localPosition = Vector3.zero;
        // Cards are spaced by card index, so the third card sits at x 1600, which matches the
        // 800-unit step Slide uses, whatever worlds are inactive.
        rt.anchoredPosition = new Vector2(800 * l_msw.Count, 0);
        rt.sizeDelta = new Vector2(500, -25);
        // Moving each new card to first sibling draws it behind the cards created before it.
        msw.transform.SetAsFirstSibling();
        l_msw.Add(msw);

        string pid = PlayerPrefs.GetString(alx.worlds[i].inApp);
        Debug.Log("PID: " + pid + " inApp: " + alx.worlds[i].inApp);
    }

    public void CheckButtons() {
        if (idx == 0) {
            buttonL.gameObject.SetActive(false);
            buttonR.gameObject.SetActive(true);
        } else if (idx == l_msw.Count - 1) {
            buttonL.gameObject.SetActive(true);
            buttonR.gameObject.SetActive(false);
        } else {
            buttonL.gameObject.SetActive(true);
            buttonR.gameObject.SetActive(true);
        }
    }

    public void SelectWorld(int worldNum) {
        GameController.worldNum = worldNum;
        SceneManager.LoadScene("MenuSelectLevel");
    }

    public void SlideMenu(int dir) {
        if (inProgress) {
            return;
        }
        // dir 0 moves to the next card by shifting every card left; dir 1 moves back.
        if (dir == 0 && idx < l_msw.Count - 1) {
            StartCoroutine("Slide", -speed);
        } else if (dir == 1 && idx > 0) {
            StartCoroutine("Slide", speed);
        }
    }

    IEnumerator Slide(float s) {
        inProgress = true;
        bool end = false;
        float angle = 0f;
        float p = 0f;
        Vector3[] to_pos = new Vector3[l_msw.Count];
        Vector3[] from_pos = new Vector3[l_msw.Count];
        int i = 0;
        foreach (MenuSelectWorld msw in l_msw) {
            RectTransform rt = msw.GetComponent<RectTransform>();
            to_pos[i] = s < 0 ?
                new Vector3(rt.localPosition.x - 800, rt.localPosition.y, rt.localPosition.z) :
                new Vector3(rt.localPosition.x + 800, rt.localPosition.y, rt.localPosition.z);
            from_pos[i] = rt.localPosition;
            i++;
        }
        while (!end) {
            yield return null;
            // angle runs from 0 to 90 degrees, so p = sin(angle) goes from 0 to 1, fast at first
            // and slowing near the end.
            p = Mathf.Sin(Mathf.Deg2Rad * angle);
            if (angle >= 90f) {
                end = true;
            }
            i = 0;
            foreach (MenuSelectWorld msw in l_msw) {
                RectTransform rt = msw.GetComponent<RectTransform>();
                // The last pass snaps to the exact targets, because angle usually passes 90 and
                // sin would drop back below 1.
                if (end) {
                    rt.localPosition = to_pos[i];
                } else {
                    rt.localPosition = Vector3.Lerp(from_pos[i], to_pos[i], p);
                }
                i++;
            }
            // speed works as degrees per second here: with speed 180 a slide takes about half a
            // second.
            angle += speed * Time.deltaTime;
        }
        if (s < 0) {
            idx++;
        } else {
            idx--;
        }
        CheckButtons();
        inProgress = false;
    }

    public void CallbackProvideContent(string productIdentifier) {
        Debug.Log("MENUWORLD: " + productIdentifier);
        for (int i = 0; i < alx.worlds.Count; i++) {
            if (alx.worlds[i].inApp == productIdentifier) {
                // Assigning inApp runs the setter again, so the card's label is read again from
                // PlayerPrefs.
                l_msw.Find(m => m.worldNum == i).inApp = productIdentifier;
                SelectWorld(i);
            }
        }
    }

    public void CallbackRestoreContent(string productIdentifier) {
        Debug.Log("MENUWORLD: " + productIdentifier);
        for (int i = 0; i < alx.worlds.Count; i++) {
            if (alx.worlds[i].inApp == productIdentifier) {
                l_msw.Find(m => m.worldNum == i).inApp = productIdentifier;
            }
        }
    }
}
