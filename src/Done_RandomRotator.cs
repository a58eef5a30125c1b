/*
 * Spins the object every frame about local x and world y at speed degrees per second.
 */
using UnityEngine;

public class Done_RandomRotator : MonoBehaviour
{
	public float speed;
	
	void Start ()
	{
	}
	
	void Update ()
	{
		transform.Rotate (Vector3.right * Time.deltaTime * speed);
		transform.Rotate (Vector3.up * Time.deltaTime * speed, Space.World);
	}
}
