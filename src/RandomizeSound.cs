using UnityEngine;

public class RandomizeSound : MonoBehaviour
{
    public float minPitch = 1.0f;
    public float maxPitch = 3.0f;

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<AudioSource>().pitch = Random.Range(minPitch, maxPitch);
        GetComponent<AudioSource>().Play();
    }
}
