/*
 * Freezes game time while this prompt is active and restores normal speed when it is hidden;
 * declining hides it and reports game over.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuSaveMe : MonoBehaviour {

    void OnEnable() {
        Debug.Log("MenuSaveMe: OnEnable");
        Time.timeScale = 0f;
    }

    void OnDisable() {
        Debug.Log("MenuSaveMe: OnDisable");
        Time.timeScale = 1f;
    }

    public void ButtonNoThanks() {
        gameObject.SetActive(false);
        GameController.instance.GameOver(false);
    }

    public void ButtonWatchVideo() {
        
    }
}
