/*
 * Gives the particle system the color of a parent tagged Block, keeping the particle system's own
 * alpha.
 */
using UnityEngine;

public class FireEffect : MonoBehaviour {
	public ParticleSystem obj;
	// Use this for initialization
	void Start () {
		if(transform.parent != null && transform.parent.tag == "Block")
		{
			BlockController bc = transform.parent.gameObject.GetComponent<BlockController>();
			obj.startColor = new Color(
				bc.block.col.r,
				bc.block.col.g,
				bc.block.col.b,
				obj.startColor.a);
		}
	}
}
