/*
 * Pulses the local scale between the start scale plus and minus AngelMinMax, using a degree phase
 * that advances by Speed per second.
 */
using UnityEngine;

public class AnimSize : MonoBehaviour {
    public Vector3 Speed;
    public Vector3 AngelMinMax;
    private Vector3 start;
    private Vector3 t_angel;

    void Start() {
        start = this.transform.localScale;
    }

    void Update() {
        this.transform.localScale = start +
            new Vector3(
                AngelMinMax.x * Mathf.Sin(Mathf.Deg2Rad * (t_angel.x)),
                AngelMinMax.y * Mathf.Sin(Mathf.Deg2Rad * (t_angel.y)),
                AngelMinMax.z * Mathf.Sin(Mathf.Deg2Rad * (t_angel.z)));

        t_angel = t_angel + Speed * Time.deltaTime;
    }
}
