/*
 * Keeps the in-game score and life counters and their on-screen text, reached through a static
 * Instance that the first HUD to wake claims. Both setters clamp the value and rewrite the text,
 * and Start seeds them from GameController's stored totals.
 */
using UnityEngine;

public class HUD : MonoBehaviour {

    #region Params
    static HUD instance;
    public TextMesh textScore, textLife;
    public SpriteRenderer imgLife;
    public GameObject effectLifeLoss;
    private int score;
    private int life = 3;
    #endregion

    #region Properties
    public static HUD Instance {
        get {
            return instance;
        }
    }
    public int Score {
        get { return score; }
        set { 
            score = value;
            if(score < 0) {
                score = 0;
            }
            // The format pads to six digits with a space, so 1234 shows as 001 234.
            textScore.text = score.ToString("000 000");
        }
    }
    public int Life {
        get { return life; }
        set {
            if (life < value) {
            }
            else if (life > value) {
                // The loss effect compares against the value before clamping, so setting 0 to -1
                // still plays it; it is skipped while the game waits to start.
                if (effectLifeLoss!=null && !GameController.instance.waitToStart) {
                    Instantiate(effectLifeLoss, imgLife.transform.position, Quaternion.identity);
                }
            }
            life = value;
            if(life < 0) {
                life = 0;
            } else if(life > 12) {
                life = 12;
            }
            // Life is held in 0..12 and shown as two digits, so 5 shows as 05.
            textLife.text = life.ToString("00");
        }
    }
    #endregion

    #region Awake
    void Awake () {
        if (instance == null) {
            instance = this;
        }
    }
    #endregion

    #region Start and Update
    void Start() {
        // A stored life of 0 is reset to 3 so the run starts with 3 lives.
        if (GameController.life == 0) {
            GameController.life = 3;
        }
        Score = GameController.score;
        Life = GameController.life;
    }
    void Update () {
        
    }
    #endregion
}
