/*
 * Launches a projectile at a fixed velocity, holds it unrotated every frame, and removes it after
 * two seconds.
 */
using UnityEngine;

public class RocketController : MonoBehaviour {
    public Vector2 speed;
    public GameObject explosionEffect;

    void Start()
    {
        GetComponent<Rigidbody2D>().velocity = speed;
        Destroy(gameObject, 2.0f);

        this.transform.localEulerAngles = Vector3.zero;
    }

    void Update()
    {
        this.transform.localEulerAngles = Vector3.zero;
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        // On hitting a Block it spawns an explosion and destroys itself.
        if (coll.gameObject.tag == "Block")
        {
            GameObject obj = Instantiate(explosionEffect, this.transform.position, Quaternion.identity) as GameObject;
            Destroy(obj, 3);

            Destroy(this.gameObject);
        }
    }
}
