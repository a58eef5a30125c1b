/*
 * Draws a two-point LineRenderer along one edge of this object's BoxCollider2D, with pos choosing
 * the edge. Each end is the transform position moved by half the collider size on each axis, with
 * z left at 0.
 */
using UnityEngine;

public class BoundaryLine : MonoBehaviour {
	public int pos; // right 0, left 1, top 2, bottom 3

	// Use this for initialization
	void Start () {

		LineRenderer line = gameObject.GetComponent<LineRenderer>();
		Rigidbody2D rb = gameObject.GetComponent<Rigidbody2D>();
		// The collider is reached through the Rigidbody2D. The explicit cast throws if that
		// collider is not a BoxCollider2D.
		BoxCollider2D col = (BoxCollider2D)rb.GetComponent<Collider2D>();
		
		Vector3 start = Vector3.zero;
		Vector3 end = Vector3.zero;
		switch(pos){
		case 0:
		// Any pos other than 1, 2 or 3 draws the right edge.
		default:
			//right
			start = new Vector3(
				transform.position.x + col.size.x/2, 
				transform.position.y + col.size.y/2
				);
			end = new Vector3(
				transform.position.x + col.size.x/2, 
				transform.position.y - col.size.y/2
				);
			break;
		case 1:
			//left
			start = new Vector3(
				transform.position.x - col.size.x/2, 
				transform.position.y + col.size.y/2
				);
			end = new Vector3(
				transform.position.x - col.size.x/2, 
				transform.position.y - col.size.y/2
				);
			break;
		case 2:
			//top
			start = new Vector3(
				transform.position.x - col.size.x/2, 
				transform.position.y + col.size.y/2
				);
			end = new Vector3(
				transform.position.x + col.size.x/2, 
				transform.position.y + col.size.y/2
				);
			break;
		case 3:
			//bottom
			start = new Vector3(
				transform.position.x - col.size.x/2, 
				transform.position.y - col.size.y/2
				);
			end = new Vector3(
				transform.position.x + col.size.x/2, 
				transform.position.y - col.size.y/2
				);
			break;
		}
		
		line.SetPosition(0, start);
		line.SetPosition(1, end);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
