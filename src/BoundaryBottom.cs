/*
 * Destroys the root object of anything entering the bottom trigger, except boundaries and special
 * bonuses. If that root is the last Ball, counted before removal, the game resets.
 */
using UnityEngine;

public class BoundaryBottom : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

	void OnTriggerEnter2D(Collider2D other) {
		if(other.tag=="Boundary" || other.tag=="SpecialBonus")
		{
			return;
		}
		
		GameObject obj = other.gameObject;
		while(obj.transform.parent!=null)
			obj = obj.transform.parent.gameObject;
		
		if(obj.tag=="Ball")
		{
			GameObject[] balls = GameObject.FindGameObjectsWithTag("Ball");
			if(balls.Length<=1)
			{
				GameController.instance.ResetGame();
			}
		}
		Destroy(obj);
		
	}
}
