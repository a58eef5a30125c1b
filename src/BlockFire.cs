/*
 * Makes a short-lived fire blob that grows from a tenth of full size to full size over about
 * timeGrow seconds and is removed after 1.5 × timeGrow. It shows an explosion effect on each Block
 * it touches.
 */
using UnityEngine;

public class BlockFire : MonoBehaviour {

	public float timeGrow=0.5f;
	public GameObject fireEffect;
	public GameObject explosionEffect;
	// Use this for initialization
	void Start () {
		transform.localScale = new Vector3(0.1f,0.1f,0.1f);
		Destroy(gameObject,timeGrow*1.5f);
		GameObject b = Instantiate(fireEffect,transform.position, Quaternion.identity) as GameObject; 
		Destroy(b,3f);
	}
	
	void FixedUpdate () {
		if(transform.localScale.x < 1)
		{
			float plus = Time.deltaTime/timeGrow;
			float f = transform.localScale.x+plus;
			transform.localScale = new Vector3(f,f,f);
		}
	}

	void OnCollisionEnter2D(Collision2D coll) {
	
		if(explosionEffect!=null && coll.gameObject.tag=="Block")
		{
			GameObject b = Instantiate(explosionEffect,coll.transform.position, Quaternion.identity) as GameObject; 
			Destroy(b,3f);
		}

	}
}
