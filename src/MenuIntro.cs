using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuIntro : MonoBehaviour {
    public string MenuStart;

	// Use this for initialization
	void Awake () {
	    DontDestroyOnLoad(this.gameObject);
    }

    // Use this for initialization
    void Start () {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        if (!string.IsNullOrEmpty(MenuStart))
        {
            SceneManager.LoadScene(MenuStart);
        }
        else
        {
            Debug.LogWarning("MenuIntro: MenuStart null");
        }
    }

	// Update is called once per frame
	void Update () {
        if (Input.GetKey(KeyCode.Escape))
        {
            Debug.Log("Android: Escape");
            Application.Quit();

            return;
        }
    }
}
