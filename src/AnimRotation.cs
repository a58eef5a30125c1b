/*
 * Swings the local Euler angles around their start values. On each axis it adds AngelMinMax times
 * the sine of a degree phase plus AngelOffset, and the phase advances by Speed degrees per second.
 */
using UnityEngine;

public class AnimRotation : MonoBehaviour {
    public Vector3 Speed;
    public Vector3 AngelMinMax;
    public Vector3 AngelOffset;

    private Vector3 start_angel;
    private Vector3 t_angel;

    void Start() {
        start_angel = this.transform.localEulerAngles;
    }

    void Update() {
        this.transform.localEulerAngles = start_angel +
            new Vector3(
                AngelMinMax.x * Mathf.Sin(Mathf.Deg2Rad * (t_angel.x + AngelOffset.x)),
                AngelMinMax.y * Mathf.Sin(Mathf.Deg2Rad * (t_angel.y + AngelOffset.y)),
                AngelMinMax.z * Mathf.Sin(Mathf.Deg2Rad * (t_angel.z + AngelOffset.z)));

        t_angel = t_angel + Speed * Time.deltaTime;
    }
}
