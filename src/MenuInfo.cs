/*
 * Shows the current world and one-based level once at Start; later changes are not reflected.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuInfo : MonoBehaviour {
    public Text textWorld, textLevel;
    // Use this for initialization
    void Start ()
    {
        textWorld.text = "World: " + GameController.worldNum;
        textLevel.text = "Level: " + (GameController.levelNum+1);
    }
}
