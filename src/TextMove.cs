/*
 * Drifts floating text at a velocity and destroys it after destroyTime seconds. In accelerating
 * mode the velocity starts at zero and grows toward speed.
 */
using UnityEngine;

public class TextMove : MonoBehaviour {

    public Vector3 speed;
    public Vector3 accelerate;
    public bool isAccelerate;
    public float destroyTime = 3f;

    public Color textColor { set { text.color = value; } }

    private Vector3 currentSpeed;
    private TextMesh text;

    void Awake() {
        text = this.gameObject.GetComponent<TextMesh>();
    }

    // Use this for initialization
    void Start() {
        if (isAccelerate)
            currentSpeed = Vector3.zero;
        else
            currentSpeed = speed;

        Destroy(this.gameObject, destroyTime);
    }

    // Update is called once per frame
    void Update() {
        this.transform.Translate(currentSpeed * Time.deltaTime);

        if (isAccelerate && (currentSpeed.magnitude < speed.magnitude)) {
            // Added once per frame, not scaled by deltaTime, and it can overshoot speed by one
            // step.
            currentSpeed += accelerate;
        }
    }
}
