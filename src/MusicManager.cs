/*
 * Keeps one music player alive across scenes and switches its looping AudioSource between the menu
 * clip and the game clip through the static Instance.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {
    public AudioClip musicMenu;
    public AudioClip musicGame;

    private static MusicManager _instance = null;
    public static MusicManager Instance
    {
        get
        {
            return _instance;
        }
    }

    // Use this for initialization
    void Awake () {
        DontDestroyOnLoad(this.gameObject);

        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            // A second copy destroys its own object, leaving the first as the only Instance.
            Destroy(this.gameObject);
        }
    }

    void Start ()
    {
        GetComponent<AudioSource>().loop = true;
    }

    public void PlayMusicMenu()
    {
        // Assigning a clip and calling Play restarts playback from the beginning, even if that
        // clip was already playing.
        GetComponent<AudioSource>().clip = musicMenu;
        GetComponent<AudioSource>().Play();
    }

    public void PlayMusicGame()
    {
        GetComponent<AudioSource>().clip = musicGame;
        GetComponent<AudioSource>().Play();
    }

    public void StopMusic()
    {
        GetComponent<AudioSource>().Stop();
    }
}
