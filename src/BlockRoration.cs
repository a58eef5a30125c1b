/*
 * Spins a target object and slows the spin each time a ball leaves contact with the block. Each
 * such hit also flashes the block's bottom sprite toward white.
 */
using UnityEngine;

public class BlockRoration : MonoBehaviour {

	public GameObject Target;
	public float RotateSpeed=2;
	float angleRotation;
	BlockController bc;
	float step;
	bool anim_col;
	Color last_col;
	float f_col;
	SpriteRenderer sr;
	// Use this for initialization
	void Start () {
		bc = gameObject.GetComponent<BlockController>();
		sr = bc.bottomBlock.GetComponent<SpriteRenderer>();
		// The step makes the speed reach zero after hitToDestroy−1 hits. Speed 2 with 3 hits gives
		// a step of −1, so 2, 1, 0.
		step = -RotateSpeed/(bc.block.hitToDestroy-1);
		anim_col = false;
		last_col = bc.block.col;
	}
	
	// Update is called once per frame
	void Update () {
		if(Target!=null && Target.gameObject.activeInHierarchy)
		{
			Target.transform.localEulerAngles = new Vector3(transform.localEulerAngles.x,transform.localEulerAngles.y,angleRotation);
			angleRotation+=RotateSpeed * Time.timeScale;
		}
		
		if(anim_col){
			Color c = Color.Lerp(last_col, Color.white, Mathf.Sin(f_col*Mathf.Deg2Rad));
			sr.color = c;
			sr.material.SetColor("_Color",c);
			// At 18 degrees per frame the flash lasts 10 frames and is fully white at 90.
			f_col += 18;
			if(f_col >= 180)
			{
					anim_col = false;
					f_col = 0;
					sr.color = last_col;
					sr.material.SetColor("_Color",last_col);
			}
		}
	}

	void OnCollisionExit2D(Collision2D coll) {
		if(coll.gameObject.tag == "Ball")
		{
			RotateSpeed += step;
			anim_col = true;
		}
	}
}
