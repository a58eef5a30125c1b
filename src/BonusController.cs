/*
 * Manages falling bonus pickups. Static helpers load the prefab from Resources and spawn it with a
 * type, and each pickup is launched upward, grows and spins its ring. When it touches the Player
 * it adds 200 points, shows a catch effect and applies its effect through DoBonus. DoBonus may
 * start a timer prefab and float a label, then changes balls, paddle, lives or score through
 * BallController, GameController, TimerBonus or messages. Sprite, text and timer arrays are all
 * indexed by the BonusType value.
 */
using UnityEngine;

/// <summary>
/// Serializable, so the inspector can edit these records.
/// </summary>
[System.Serializable]
public class BlockAfterTime{
	public BonusType bonus;
	public float t;
	public float howOften;
}

public class BonusController : MonoBehaviour {

	/// <summary>
	/// Shared by all pickups and filled by InitBonus, which must run before CreateBonus.
	/// </summary>
	private static GameObject bonusPrefab;
	private static GameObject bonusTextPrefab;
	public BonusType bt;
 	public GameObject bonus;
  	public GameObject ring;
	public GameObject bonusCatchEffect;
	public GameObject shield;
	public GameObject hellSpark;
	public GameObject crazyRay;
	public GameObject ball;
	public GameObject lineSpark;
	public float rotationSpeed;
	public float growSpeed;
	public Sprite[] bonusSprite;
	public GameObject[] bonusTimer;
	public string[] bonusText;
	
	/// <summary>
	/// Lists every type a bonusRandom pick can become. It excludes bonusRandom and bonusCrazyRay,
	/// so a random pick recurses at most once.
	/// </summary>
	public static readonly BonusType[] bonus_random = {BonusType.bonus3xBall, BonusType.bonusBadStar, BonusType.bonusBigBall, BonusType.bonusBigPad, 
		BonusType.bonusDeath, BonusType.bonusLife, BonusType.bonusRocket, BonusType.bonusShield, BonusType.bonusSmallBall, BonusType.bonusSmallPad, BonusType.bonusStar,
		BonusType.bonusHellSpark,BonusType.bonusSwapDirections, BonusType.bonusBall, BonusType.bonusLowGravity, BonusType.bonusHighGravity, BonusType.bonusSpark,
		BonusType.bonusWeakBall, BonusType.bonusAcidBall, BonusType.bonusElectricBall, BonusType.bonus2xScore, BonusType.bonus3xScore, BonusType.bonusSlowBall, BonusType.bonusFastBall};

	/// <summary>
	/// bonusGood and bonusBad split the 24 random types into 16 and 8 with no overlap.
	/// </summary>
	public static readonly BonusType[] bonusGood = {BonusType.bonus3xBall, BonusType.bonusBigBall, BonusType.bonusBigPad, 
		BonusType.bonusLife,BonusType.bonusRocket, BonusType.bonusShield, BonusType.bonusStar,
		BonusType.bonusHellSpark, BonusType.bonusBall, BonusType.bonusLowGravity, BonusType.bonusSpark, 
		 BonusType.bonusAcidBall, BonusType.bonusElectricBall, BonusType.bonus2xScore, BonusType.bonus3xScore, BonusType.bonusSlowBall};
		
	public static readonly BonusType[] bonusBad = {BonusType.bonusBadStar, BonusType.bonusDeath, BonusType.bonusSmallBall, BonusType.bonusSmallPad,
		BonusType.bonusSwapDirections, BonusType.bonusHighGravity, BonusType.bonusWeakBall, BonusType.bonusFastBall};

	public static void InitBonus()
	{ 
		if(bonusPrefab==null)
		{ 
			bonusPrefab = Resources.Load("Prefabs/Bonus") as GameObject;
		}
		if(bonusTextPrefab==null)
		{
			bonusTextPrefab = Resources.Load("Prefabs/TextMove") as GameObject;
		}
		
	}
		
	public static GameObject CreateBonus(BonusType bt, Vector3 pos)
	{
	
		GameObject b = Instantiate(bonusPrefab,pos, Quaternion.identity) as GameObject; 
		BonusController bc = b.GetComponent<BonusController>();
		bc.SetBonusType(bt);
		return b;
	}
	void Start () {

		if(bt==BonusType.bonusNone)
		{
			// A pickup without a type is removed at once and gets no launch force.
			DestroyImmediate(gameObject);
			return;
		}
		
		
		// Launches mostly upward: sideways −5 to 5 and upward 15 to 24, chosen per pickup.
		Vector2 rndPower = new Vector2(Random.Range(-5f,5f),Random.Range(15f,24f));
		GetComponent<Rigidbody2D>().AddForce(rndPower);
		
		// Reapplies the type set by CreateBonus, or the one set in the inspector.
		SetBonusType(bt);
	}
	
	// Update is called once per frame
	void Update () {
		if(rotationSpeed!=0)
		{
			ring.transform.Rotate(rotationSpeed*Vector3.forward*Time.deltaTime);
		}
		if(transform.localScale.x < 1)
		{
			// Grows by growSpeed per frame, not per second, until x reaches 1, and can overshoot
			// by up to one step.
			transform.localScale = new Vector3(transform.localScale.x+growSpeed, transform.localScale.y+growSpeed, transform.localScale.z+growSpeed);
		}
	}


	void OnTriggerEnter2D(Collider2D coll) {
		if(coll.gameObject.tag== "Player" ){
	
			GameController.instance.AddScore(200);
			 // Destroy takes effect at the end of the frame, so the lines below and DoBonus still
			 // run on this object.
			 Destroy(gameObject);
			 GameObject b = Instantiate(bonusCatchEffect,coll.transform.position, Quaternion.identity) as GameObject; 
			 // Parenting keeps the catch effect moving with the paddle.
			 b.transform.parent = coll.transform;
			 Destroy(b,3);
			 DoBonus(bt);
		}
	}
	
	public void CreateText(BonusType btype)
	{
		// A random bonus gets no label here; the recursive DoBonus call labels the type actually
		// chosen.
		if(btype == BonusType.bonusRandom)
		{
			return;
		}
		
		
		// Only types that have a bonusText entry get a label.
		if((int)btype>=0 && (int)btype <= (bonusText.Length-1) && bonusText.Length-1>=(int)btype)
		{
			
			
			GameObject b = Instantiate(bonusTextPrefab,transform.position, Quaternion.identity) as GameObject; 
			TextMesh tm = b.GetComponent<TextMesh>();
			tm.text = bonusText[(int)btype];
		}
	}
	
	private void DoBonus(BonusType btype)
	{	
		GameObject playerPlatform = null;
		// The timer is spawned before the game-over checks below, so it appears even when the
		// effect itself is skipped.
		if(bonusTimer[(int)btype] != null)
		{
				Instantiate(bonusTimer[(int)btype]);
		}

		CreateText(btype);
		switch(btype)
		{
			case BonusType.bonus3xBall:{
				for(int i=0;i<3;i++)
				{
					BallController bc = BallController.CreateBall(gameObject.transform.position);
					// Three balls, at −15, 0 and 15 degrees.
					bc.SetAngle(-15 + 15*i);
				}
				break;
			}
			case BonusType.bonusBall:{
				
					for(int i=0;i<1;i++)
				{
					BallController bc = BallController.CreateBall(gameObject.transform.position);
					bc.SetAngle(180);
				}
				break;
			}
			
			case BonusType.bonusWeakBall:
			{
				if(GameController.instance.isGameOver)
					return;
	
				BallController.SetCurrnetBallType(BallType.Weak);
				// The three ball types exclude each other: taking one removes the timers of the
				// other two.
				TimerBonus.DestroyTimers(new BonusType[] {BonusType.bonusElectricBall,BonusType.bonusAcidBall});
				break;
			}
			case BonusType.bonusAcidBall:
			{
				if(GameController.instance.isGameOver)
					return;
				
				BallController.SetCurrnetBallType(BallType.Acid);
				TimerBonus.DestroyTimers(new BonusType[] {BonusType.bonusElectricBall,BonusType.bonusWeakBall});
				break;
			}
			case BonusType.bonusElectricBall:
			{
				if(GameController.instance.isGameOver)
					return;
				BallController.SetCurrnetBallType(BallType.Electric);
				TimerBonus.DestroyTimers(new BonusType[] {BonusType.bonusWeakBall,BonusType.bonusAcidBall});
				break;
			}
			case BonusType.bonusLowGravity:
			{
				if(GameController.instance.isGameOver)
					return;
				// Low and high gravity differ only in the sign passed.
				BallController.SetCurrnetGravityScale(-1);
				break;
			}
			case BonusType.bonusHighGravity:
			{
				if(GameController.instance.isGameOver)
					return;
				BallController.SetCurrnetGravityScale(1);
				break;
			}
			case BonusType.bonusSlowBall:
			{
				if(GameController.instance.isGameOver)
					return;
				BallController.DecCurrnetBallSpeed();
				break;
			}
			case BonusType.bonusFastBall:
			{
				if(GameController.instance.isGameOver)
					return;
				BallController.IncCurrnetBallSpeed();
				break;
			}
			case BonusType.bonusSmallBall:
			{
				if(GameController.instance.isGameOver )
					return;
	
				BallController.DecCurrentSize();
				break;
			}
			case BonusType.bonusBigBall:{
				if(GameController.instance.isGameOver)
					return;

				BallController.IncCurrentSize();
				break;
			}			
			case BonusType.bonusBigPad:{
				if(GameController.instance.isGameOver)
					return;

				playerPlatform = GameObject.FindGameObjectWithTag("Player");
				
				// Paddle effects are sent by method name to the object tagged Player, so those
				// methods must exist on it.
				playerPlatform.SendMessage("IncSize");
				break;
			}
			
			case BonusType.bonusSmallPad:{
				if(GameController.instance.isGameOver)
					return;

				playerPlatform = GameObject.FindGameObjectWithTag("Player");
				
				playerPlatform.SendMessage("DecSize");
				break;
			}
			case BonusType.bonusLife:{
				GameController.instance.IncLife();
				break;
			}
			case BonusType.bonusDeath:{
				GameController.instance.DecLife();
				break;
			}
			case BonusType.bonusHellSpark:{
				if(GameController.instance.isGameOver)
					return;

				Instantiate(hellSpark);
				break;
			}
			case BonusType.bonusShield:{
				if(GameController.instance.isGameOver)
					return;

				Instantiate(shield);
				break;
			}
			case BonusType.bonusCrazyRay:{
				if(CrazyRay.Instance==null)
				{
					 Instantiate(crazyRay);
				}
				break;
			}
			case BonusType.bonusRandom:{
				// Picks evenly from bonus_random and runs that type, including its own timer and
				// label.
				BonusType bt = bonus_random[Random.Range(0,bonus_random.Length)];
				DoBonus(bt);
				break;
			}
			case BonusType.bonusRocket:{
				if(GameController.instance.isGameOver)
					return;

				playerPlatform = GameObject.FindGameObjectWithTag("Player");
				playerPlatform.SendMessage("ShootRocketOn");
			break;
			}
			case BonusType.bonusSwapDirections:{
				if(GameController.instance.isGameOver)
					return;

				playerPlatform = GameObject.FindGameObjectWithTag("Player");
				playerPlatform.SendMessage("SwapDirections");
			break;
			}
		
			case BonusType.bonusSpark:{
				if(GameController.instance.isGameOver)
					return;

				playerPlatform = GameObject.FindGameObjectWithTag("Player");
				GameObject l = (GameObject)Instantiate(lineSpark,playerPlatform.transform.position,Quaternion.identity);
				Destroy(l,10);
			break;
			}
			
			case BonusType.bonusStar:{
				GameController.instance.AddScore(1000);
			break;
			}
			case BonusType.bonusBadStar:{
				GameController.instance.AddScore(-500);
			break;
			}
			
			case BonusType.bonus2xScore:{
				// Score multipliers are two separate flags on GameController rather than one
				// factor.
				GameController.instance.doubleScore=true;
			break;
			}
			case BonusType.bonus3xScore:{
				GameController.instance.tripleScore=true;
			break;
			}

			// Types with no case, such as bonusNone, only log a message.
			default:{
				Debug.Log("Not bonus: " + btype);
			break;
			}
		}
	}
	
	public void SetBonusType(BonusType tmp_bt)
	{
		bt = tmp_bt;
		SpriteRenderer sr = bonus.GetComponent<SpriteRenderer>();
		// The sprite is picked by the enum's integer value, so bonusSprite must follow BonusType
		// order.
		sr.sprite = bonusSprite[(int)bt];
	}

	void OnDestroy(){
		// The end-game state is rechecked whenever a pickup leaves play, whether caught, fallen or
		// timed out.
		GameController.instance.CheckEndGame();
	}
}
