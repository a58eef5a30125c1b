/*
 * Shows a loading overlay while a scene loads asynchronously, through a static Instance kept by
 * the first copy to wake. Start lays the progress dots out on a circle; the public LoadScene shows
 * the panel, waits one second, then starts the async load, and ProgressLoading then brightens one
 * dot every 0.1 seconds in turn.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuLoading : MonoBehaviour {
    static MenuLoading instance;
    public GameObject panel;
    public Text textWorld, textLevel;
    public Text textProgress;
    public Image[] imgProgress;
    private string level;
    private AsyncOperation ap;
    private int idx;

    #region Hooks
    public static MenuLoading Instance {
        get { return instance; }
    }
    #endregion
	
	private void Awake ()
    {
	    if (instance == null) {
            instance = this;
        }
        else if (instance != this) {
            // Destroy(this) removes only this component from a duplicate; its GameObject remains.
            Destroy(this);
        }
        // Invoke delays follow scaled time, so time scale is reset to 1 for the one-second delay
        // to elapse.
        Time.timeScale = 1;
	}
	
	// Use this for initialization
	private void Start ()
    {
        panel.SetActive(false);
        // With 8 images, dots sit 45 degrees apart on a circle of radius 110: index 0 at (0, 110),
        // index 2 at (110, 0), going clockwise.
        float ang_del = 360f / imgProgress.Length;
        float rad = 110;
        int i = 0;
        foreach (Image im in imgProgress) {
            RectTransform rt = im.rectTransform;
            float pos_x = rad * Mathf.Sin(Mathf.Deg2Rad*ang_del * i);
            float pos_y = rad * Mathf.Cos(Mathf.Deg2Rad*ang_del * i);
            rt.anchoredPosition = new Vector2(pos_x, pos_y);
            im.color = new Color(1,1,1,i==0?1f:0.4f);
            i++;
        }
	}

    private void OnEnable()
    {
        textWorld.text = "World: "+GameController.worldNum;
        textLevel.text = "Level: "+(GameController.levelNum+1);
    }

    public void LoadScene(string tmp_level, bool infoLevel)
    {
        textWorld.text = "World: "+GameController.worldNum;
        textLevel.text = "Level: "+(GameController.levelNum+1);
        panel.SetActive(true);
        textWorld.gameObject.SetActive(infoLevel);
        textLevel.gameObject.SetActive(infoLevel);
        level = tmp_level;
        Invoke("LoadScene", 1f);
    }    

    private void LoadScene()
    {
        ap = SceneManager.LoadSceneAsync(level);
        InvokeRepeating("ProgressLoading",0f,0.1f);
    }

    private void ProgressLoading()
    {
        // Does nothing until the async load has started.
        if(ap != null)
        {
            int i=0;
            foreach (Image im in imgProgress) {
                im.color = new Color(1,1,1,i==idx?1f:0.4f);
                i++;
            }

            idx++;
            if (idx==imgProgress.Length) {
                idx=0;
            }
        }
    }
}
