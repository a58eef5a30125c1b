/*
 * Handles the leaderboard screen's buttons: one returns to the MenuStart scene, the other opens a
 * Facebook invite when a FacebookManager is found.
 */
using UnityEngine;
using UnityEngine.UI;

public class Leaderboard : MonoBehaviour
{
    public Button btnInvite;
    // Use this for initialization
    void Start ()
    {
    }
    
    public void ButtonBack()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene( "MenuStart" );
    }
    public void ButtonInvite()
    {
        FacebookManager fb = FacebookManager.FindFB();
        if (fb!=null)
        {
            fb.FBInvite();
        }
    }
}
