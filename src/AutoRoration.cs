/*
 * Turns this object gradually toward the object tagged Player, once per frame, in a coroutine that
 * ends once that target is null or inactive in the hierarchy.
 */
using UnityEngine;
using System.Collections;

public class AutoRoration : MonoBehaviour {
	GameObject Target;

	public float RotateSpeed = 2.0f;

	// Use this for initialization
	void Start () {
		Target = GameObject.FindGameObjectWithTag ("Player");
		StartCoroutine (UpdateRotation ());
	}
	
	IEnumerator UpdateRotation () {
		while (true) {
			if (Target == null || !Target.gameObject.activeInHierarchy) {
				break;
			}
			
			Quaternion wantRot = Quaternion.LookRotation(Target.transform.position - transform.position);
			transform.rotation = Quaternion.Slerp(transform.rotation, wantRot, RotateSpeed * Time.deltaTime);
			yield return null;
		}
	}
}
