/*
 * Each difficulty button logs its name, calls GameController.ResetLastGame, stores the matching
 * difficulty in the static GameController.gameDifficulty and loads MenuWorld. The choice is kept
 * in a static field so it is still there after the scene change.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuSelectDifficulty : MonoBehaviour {
	
	void Awake () {

	}
    
	void Start () {
		
	}

	public void ButtonEasy() {
        Debug.Log("ButtonEasy");
		GameController.ResetLastGame();
        GameController.gameDifficulty = GameController.GameDifficultyType.Easy;
        SceneManager.LoadScene("MenuWorld");
	}

    public void ButtonNormal() {
        Debug.Log("ButtonNormal");
        GameController.ResetLastGame();
        GameController.gameDifficulty = GameController.GameDifficultyType.Normal;
        SceneManager.LoadScene("MenuWorld");
    }

    public void ButtonHard() {
        Debug.Log("ButtonHard");
		GameController.ResetLastGame();
        GameController.gameDifficulty = GameController.GameDifficultyType.Hard;
        SceneManager.LoadScene("MenuWorld");
    }
}
