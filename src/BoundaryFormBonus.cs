/*
 * Pushes each Bonus-tagged object entering this trigger with a fixed force.
 */
using UnityEngine;

public class BoundaryFormBonus : MonoBehaviour {

	public Vector2 force;
	// Use this for initialization
	void Start () {
		
	}

	void OnTriggerEnter2D(Collider2D other) {
		if(other.tag=="Bonus")
		{
			other.GetComponent<Rigidbody2D>().AddForce(force);
		}
	}
}
