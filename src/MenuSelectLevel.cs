/*
 * Builds one numbered button for each level of the current world and sends a click to the loading
 * screen with that level's index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuSelectLevel : MonoBehaviour {
    public Button buttonNum;
    public GameObject panel;

    void Start() {
        Time.timeScale = 1f;
        AllLevelsXML alx = AllLevelsXML.Load();
        int max_level = alx.worlds[GameController.worldNum].maxLevel;
        for (int i = 0; i < max_level; i++) {
            Button newButton = Instantiate(buttonNum, panel.transform) as Button;
            RectTransform rt = newButton.GetComponent<RectTransform>();
            rt.localScale = Vector3.one;
            rt.position = new Vector3(0, 0, 0);
            rt.localPosition = Vector3.zero;
            // i is zero-based, so an unlocked value of 2 enables the buttons labelled 01 to 03.
            newButton.interactable = GameController.UnlockedLevel(GameController.worldNum) >= i;
            newButton.GetComponentInChildren<Text>().text = (i + 1).ToString("00");
            // Each pass takes its own copy, because the lambda would otherwise capture the shared
            // loop variable and every button would pass max_level.
            int tmp_idx = i;
            newButton.onClick.RemoveAllListeners();
            newButton.onClick.AddListener(() => ButtonNum(tmp_idx));
        }
    }

    public void ButtonNum(int num) {
        Debug.Log("level: " + num);
        GameController.levelNum = num;        
        MenuLoading.Instance.LoadScene("GameScene", true);
    }

    public void ButtonBack() {
        SceneManager.LoadScene("MenuWorld");
    }
}
