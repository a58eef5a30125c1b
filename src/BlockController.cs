/*
 * Drives one breakable block. Each frame it moves and spins the block from its Block data and
 * plays a repeating shine on bonus blocks, and it counts ball hits. On destruction it drops its
 * bonus, spawns follow-up prefabs and an explosion, then reports score and an end-game check to
 * GameController. DestroyBlock can be reached from a ball hit, a bullet, DestroyBlockDelay or
 * another script, and the destroyed flag lets only the first call take effect.
 */
using UnityEngine;

public class BlockController : MonoBehaviour {
	public GameObject[] createBeforeDestroy;
	public Material bottomBlockMat;
	public GameObject bottomBlock;
	public GameObject explosion;
	public Sprite[] img;
	public SpriteRenderer mainImg;
	Vector2 angle=Vector2.zero;
	public Block block;
	public int score;
	public bool destroyed;
	public bool changeColor=true;
	public bool required=true;
	
	float angleRotation;
	Vector3 startPos;

	float shinePos;
	bool shineOn;
	void Start () {


		// Reseeds Unity's shared random generator from the clock's tick count, which changes the
		// sequence for every other caller of Random.
		Random.InitState((int)System.DateTime.Now.Ticks);
		SetColor(block.col);
		if(bottomBlock!=null)
		{
			// Shader flag _PP is 1 only for blocks that carry a bonus.
			bottomBlock.GetComponent<Renderer>().material.SetInt("_PP", block.bonus == BonusType.bonusNone ? 0 : 1);
			shinePos = Random.Range(0,1f);
			shineOn = true;
		}
		angleRotation = transform.localEulerAngles.z;
		startPos = new Vector3(transform.position.x, transform.position.y,transform.position.z);

	}
	
	void Update () {
		if(block.isMovable)
		{
			// Oscillates around the start position. The angles grow by speed per frame scaled by
			// timeScale, so motion follows frame rate and stops when time is paused.
			transform.position = new Vector3(
				startPos.x + block.amplitude.x*Mathf.Sin(Mathf.Deg2Rad*(angle.x + block.angleStart.x)),
				startPos.y + block.amplitude.y*Mathf.Sin(Mathf.Deg2Rad*(angle.y + block.angleStart.y)),
				startPos.z);
			angle.x+=block.speed.x * Time.timeScale;
			angle.y+=block.speed.y * Time.timeScale;
		}
		
		if(block.rotationSpeed != 0)
		{
			transform.localEulerAngles = new Vector3(transform.localEulerAngles.x,transform.localEulerAngles.y,angleRotation);
			angleRotation+=block.rotationSpeed * Time.timeScale;
		}
		
		if(block.bonus != BonusType.bonusNone && shineOn && bottomBlock!=null)
		{
			bottomBlock.GetComponent<Renderer>().material.SetFloat("_Progress",shinePos);
			// At 0.015 per frame the shine sweeps from 0 to 1 in about 67 frames. It then switches
			// off for a random 2 to 5 seconds until TurnOnShine.
			shinePos +=0.015f;
			if(shinePos>1)
			{
				shinePos=0;
				shineOn=false;
				bottomBlock.GetComponent<Renderer>().material.SetInt("_PP",0);
				Invoke("TurnOnShine", Random.Range(2,5f));
			}
			
		}
		
	}
	
	void TurnOnShine()
	{
		bottomBlock.GetComponent<Renderer>().material.SetInt("_PP",1);
		shineOn = true;
	}

	void OnCollisionEnter2D(Collision2D coll) { 		
		if(coll.gameObject.tag=="Ball"){
			BallController bc = coll.gameObject.GetComponent<BallController>();
			// Balls with noDestroy bounce off without costing a hit.
			if(!bc.noDestroy)
			{
				this.block.hitToDestroy--;
				if(this.block.hitToDestroy <= 0)
					DestroyBlock();
				else if(mainImg!=null && img!=null && (this.block.hitToDestroy-1)<img.Length)
				{
					// The sprite follows the hits left: when hitToDestroy drops from 3 to 2,
					// img[1] is shown.
					this.mainImg.sprite = img[this.block.hitToDestroy-1];
				}
			}
		}
		else if(coll.gameObject.tag=="Bullet"){
			// A bullet destroys the block at once, whatever hits remain.
			DestroyBlock();
		}
	}
	
	public void DestroyBlock()
	{
		if(destroyed)
			return;
		destroyed = true;
		if(block.bonus != BonusType.bonusNone)
		{
			GameObject b = BonusController.CreateBonus(block.bonus,transform.position);
			Destroy(b,10);
		}
		
		foreach(GameObject g in createBeforeDestroy)
		{
			GameObject b = Instantiate(g,transform.position, Quaternion.identity) as GameObject; 
			// Follow-up prefabs that implement iBlock are handed the dying block. BlockThunder
			// uses it to leave this block out of its targets.
			iBlock ib = (iBlock)b.GetComponent(typeof(iBlock));
			if(ib!=null)
				ib.DestroyBlock(gameObject);

		}
		
		GameObject ex = (GameObject) Instantiate(explosion, transform.position, transform.rotation); 
		Destroy(ex,2);
		Destroy(gameObject);
		if(GameController.instance!=null)
		{
			GameController.instance.AddScore(score);
			GameController.instance.CheckEndGame();
		}
	}

	public void DestroyBlockDelay(float t)
	{
		Invoke("DestroyBlock", t);
	}

	public void SetColor(Color c)
	{
		if(changeColor)
		{
			this.block.col = c;
			bottomBlock.GetComponent<Renderer>().material = bottomBlockMat;
			bottomBlock.GetComponent<Renderer>().material.SetColor("_Color", c);
			bottomBlock.GetComponent<Renderer>().material.SetColor("_ShineColor", Color.white);
		}
	}
	void OnDestroy(){
	}

void OnDrawGizmos() {
		if(block.bonus != BonusType.bonusNone)
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawWireCube(transform.position,new Vector3(0.3f,0.3f,0.3f));
		}
		
		if(!Application.isPlaying)
		{
			
			// Outside play mode angle is still zero, so the sphere marks the block's starting
			// offset on its movement path.
			if(block.isMovable)
			{
				Gizmos.color = new Color(1,1,1,0.5f);
				Vector3 pos = transform.position;
				
				pos = new Vector3(
				pos.x + block.amplitude.x*Mathf.Sin(Mathf.Deg2Rad*(angle.x + block.angleStart.x)),
				pos.y + block.amplitude.y*Mathf.Sin(Mathf.Deg2Rad*(angle.y + block.angleStart.y)),
				pos.z);
				Gizmos.DrawSphere(pos,0.15f);
			}
		}
	}
}
