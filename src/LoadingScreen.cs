/*
 * Persists across scenes and loads a level in two steps. Load shows the loading text and switches
 * to the scene named Empty. When that scene arrives, the stored level name is loaded half a second
 * later; any other scene hides the text.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScreen : MonoBehaviour {
	public TextMesh textLoad;

	private static LoadingScreen _instance = null;
	public static LoadingScreen Instance {
		get{ 
			return _instance;
		}
	}

	private string _level_name;

	// Use this for initialization
	void Awake () {
		DontDestroyOnLoad(gameObject);
	}

	void Start () {
		if (_instance == null) {
			_instance = this;
		}

		// Subscribing here makes OnSceneLoaded run after each later scene load, including the
		// Empty scene that Load requests.
		SceneManager.sceneLoaded += OnSceneLoaded;

		textLoad.GetComponent<Renderer>().enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnSceneLoaded(Scene scene, LoadSceneMode m)
	{
		if (SceneManager.GetActiveScene().name != "Empty") {
            textLoad.GetComponent<Renderer>().enabled = false;
        } else {
            Invoke("_Load", 0.5f);
        }
        Debug.Log("OnLevelWasLoaded: " + SceneManager.GetActiveScene().name);
	}

	void _Load()
	{
        SceneManager.LoadScene (_level_name);
	}

	public void Load (string level_name)
	{
		_level_name = level_name;

		textLoad.GetComponent<Renderer>().enabled = true;

        SceneManager.LoadScene("Empty");
	}
}
