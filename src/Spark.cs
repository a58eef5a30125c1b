/*
 * Stretches and turns a spark every physics step so it spans from the first tracked object to the
 * second, scaled against its first child's starting width. It destroys itself once either object
 * is gone. On destruction it can explode at the second object and send it DestroyBlock, and
 * hitting a Block-tagged object also leaves a short-lived explosion.
 */
using UnityEngine;

public class Spark : MonoBehaviour {
    public AudioClip soundThunder;
    public GameObject explosion;
    public GameObject track_obj;
    public GameObject track_obj2;
    public bool explosionOnDestroy;

    private float l;
    private Vector3 start_scale;

    void Start() {
        // World-space width of the first child's renderer at start, which is the length the
        // unscaled spark covers.
        l = this.transform.GetChild(0).GetComponent<Renderer>().bounds.max.x - this.transform.GetChild(0).GetComponent<Renderer>().bounds.min.x;
        start_scale = this.transform.localScale;

        if (soundThunder != null)
            GetComponent<AudioSource>().PlayOneShot(soundThunder);
    }

    void FixedUpdate() {
        SparkTrack(track_obj, track_obj2);
    }

    void SparkTrack(GameObject track_obj, GameObject track_obj2) {
        if ((track_obj == null) || (track_obj2 == null)) {
            Destroy(this.gameObject);
            return;
        }

        this.transform.position = track_obj.transform.position;
        float l_full = Vector3.Distance(track_obj.transform.position, track_obj2.transform.position);

        Vector2 p1 = track_obj.transform.position;
        Vector2 p2 = track_obj2.transform.position;
        float dx = p1.x - p2.x;
        float dy = p1.y - p2.y;
        // Angle in degrees of the vector pointing from the second object to the first.
        float ang = Mathf.Atan2(dy, dx) * Mathf.Rad2Deg;

        // Example: objects 6 units apart with l of 2 give koeff 3, so every axis of the start
        // scale is tripled.
        float koeff = l_full / l;
        this.transform.localEulerAngles = new Vector3(this.transform.localEulerAngles.x, this.transform.localEulerAngles.y, ang + 90f);
        this.transform.localScale = new Vector3(start_scale.x * koeff, start_scale.y * koeff, start_scale.z * koeff);
    }

    void OnCollisionEnter2D(Collision2D coll) {
        if (coll.gameObject.tag == "Block") {
            GameObject ex = Instantiate(explosion, coll.transform.position, Quaternion.identity) as GameObject;
            Destroy(ex, 3f);
        }
    }

    void OnDestroy() {
        if (explosionOnDestroy) {
            if (track_obj2 != null) {
                GameObject ex = Instantiate(explosion, track_obj2.transform.position, Quaternion.identity) as GameObject;
                Destroy(ex, 3f);
                // SendMessage needs some component on the target to have a DestroyBlock method.
                track_obj2.SendMessage("DestroyBlock");
            }
        }
    }
}
