/*
 * Controls a ball's motion, sounds and look. Static current fields hold the game-wide ball
 * settings. The static setters update them and push each change to every BallController that
 * FindObjectsOfType finds, and CreateBall applies them to each new instance. Speed is kept in a
 * band built from minVelocity and maxVelocity, the speed type's ratio and
 * GameController.GetSpeedBallRate; this band is enforced after each collision exit and every ten
 * seconds while gravity is off. Changing the ball type replaces the object with an instance of
 * another prefab that carries over its velocity, gravity and speed type.
 */
using UnityEngine;
using System.Collections;

public class BallController : MonoBehaviour {
	public float minVelocity = 5;
	public float maxVelocity = 10;
	/// <summary>
	/// These static settings outlive any single ball and persist until SetDefault resets them.
	/// </summary>
	public static BallSpeedType currentBallSpeed = BallSpeedType.Normal;
	public static float currentGravityScale = 0;
	public static BallType currentBallType;
	public BallController normalBall;
	public BallController acidBall;
	public BallController weakBall;
	public BallController electricBall;
	/// <summary>
	/// These getters read the prefabs from GameController.instance for the static factory; the
	/// instance fields above are what the ChangeTo methods use.
	/// </summary>
	public static BallController _normalBall{
		get{
			return GameController.instance.normalBall;
		}
	}
	public static BallController _acidBall{
		get{
			return GameController.instance.acidBall;
		}
	}
	public static BallController _weakBall{
		get{
			return GameController.instance.weakBall;
		}
	}
	public static BallController _electricBall{
		get{
			return GameController.instance.electricBall;
		}
	}
	public AudioClip soundHitBlock;
	public AudioClip soundHitBlockBonus;
	public AudioClip soundHitPlayer;
	public AudioClip soundHitWall;
	public AudioClip soundAcidHitBlock;
	public ParticleSystem effect;
	public BallType ballType;
	public BallSizeType ballSize;
	/// <summary>
	/// A per-prefab multiplier: SetGravity multiplies it by the game-wide scale, so passing 0 turns
	/// gravity off.
	/// </summary>
	public float gravityScale;
	public bool noDestroy;
	public float slowRatio;
	public float fastRatio;

	/// <summary>
	/// The number of bounces off anything other than the player that are allowed before the ball
	/// gets a random nudge.
	/// </summary>
	static readonly int watchdog = 8;
	public int cntWatchdog = watchdog;
	public float addForce = 10;
	public float startAngle = 180;
	/// <summary>
	/// While this is set, OnCollisionExit2D leaves the velocity alone so that StopBallFun can slow
	/// the ball.
	/// </summary>
	private bool isStopBall = false;
	private Vector2 last_speed = new Vector2();
	public static BallSizeType currentBallSize = BallSizeType.Normal;
	private BallSpeedType _ballSpeed;

	public BallSpeedType ballSpeed{
		get{
			return _ballSpeed;
		}
		set{
			// Setting the speed type clamps the current velocity into the new band at once.
			_ballSpeed = value;
			SetSpeed ();
		}
	}

	public float Angle{
		get{
			// Degrees measured from +y toward +x: 0 is straight up, 90 is right and ±180 is down.
			// SetAngle uses the same convention.
			return Mathf.Atan2(GetComponent<Rigidbody2D>().velocity.x, GetComponent<Rigidbody2D>().velocity.y) * Mathf.Rad2Deg;
		}
	}

	public GameObject BallPrefab{
		get{
			switch(ballType){
			case BallType.Normal:
				return normalBall.gameObject;
			case BallType.Weak:
				return weakBall.gameObject;
			case BallType.Acid:
				return acidBall.gameObject;
			case BallType.Electric:
				return electricBall.gameObject;
			}

			return null;
		}
	}

	public static void SetDefault(){
		currentGravityScale = 0;
		currentBallSpeed = BallSpeedType.Normal;
		currentBallType = BallType.Normal;
		currentBallSize = BallSizeType.Normal;
	}

	/// <summary>
	/// Instantiate already runs Awake with the prefab's own speed type, so setting ballSpeed
	/// afterwards re-clamps the ball to the current band.
	/// </summary>
	public static BallController CreateBall(){
		BallController ball = Instantiate(GetBallPrefab(currentBallType)) as BallController;
		ball.ballSpeed = currentBallSpeed;
		ball.SetGravity (currentGravityScale);
		ball.SetSize ();
		return ball;
	}

	public static BallController CreateBall(Vector3 pos){
		BallController ballPrefab = GetBallPrefab(currentBallType);
		if (ballPrefab != null) {
			BallController ball = (BallController)Instantiate (ballPrefab, pos, Quaternion.identity);

			ball.ballSpeed = currentBallSpeed;
			ball.SetGravity (currentGravityScale);
			ball.SetSize ();

			return ball;
		}

		return null;
	}

	/// <summary>
	/// Returns null for any type without a case.
	/// </summary>
	public static BallController GetBallPrefab(BallType tmp_bt){
		switch(tmp_bt){
		case BallType.Normal:
			return _normalBall;
		case BallType.Weak:
			return _weakBall;
		case BallType.Acid:
			return _acidBall;
		case BallType.Electric:
			return _electricBall;
		}

		return null;
	}

	/// <summary>
	/// The speed stops rising at Fast, but every call still reapplies the current speed to every
	/// ball.
	/// </summary>
	public static void IncCurrnetBallSpeed(){
		if(currentBallSpeed == BallSpeedType.Slow){
			currentBallSpeed = BallSpeedType.Normal;
		}
		else if(currentBallSpeed == BallSpeedType.Normal){
			currentBallSpeed = BallSpeedType.Fast;
		}
		BallController[] balls = FindObjectsOfType<BallController>();
		foreach(BallController ball in balls){
			ball.ballSpeed = currentBallSpeed;
		}
	}

	public static void DecCurrnetBallSpeed(){
		if(currentBallSpeed == BallSpeedType.Fast){
			currentBallSpeed = BallSpeedType.Normal;
		}
		else if(currentBallSpeed == BallSpeedType.Normal){
			currentBallSpeed = BallSpeedType.Slow;
		}
		BallController[] balls = FindObjectsOfType<BallController>();
		foreach(BallController ball in balls){
			ball.ballSpeed = currentBallSpeed;
		}
	}

	/// <summary>
	/// gs acts as a factor: each ball's actual gravity is its own gravityScale times gs.
	/// </summary>
	public static void SetCurrnetGravityScale(float gs){
		BallController[] balls = FindObjectsOfType<BallController>();
		foreach(BallController ball in balls){
			ball.SetGravity(gs);
		}
		currentGravityScale = gs;
	}

	/// <summary>
	/// Every ball is destroyed and replaced, so references to the old balls stop being valid after
	/// this call.
	/// </summary>
	public static void SetCurrnetBallType(BallType bt){
		BallController[] balls = FindObjectsOfType<BallController>();
		foreach(BallController ball in balls){
			switch(bt){
			case BallType.Normal:
				ball.ChangeToNormal();
				break;
			case BallType.Acid:
				ball.ChangeToAcid();
				break;
			case BallType.Electric:
				ball.ChangeToElectric();
				break;
			case BallType.Weak:
				ball.ChangeToWeak();
				break;
			}
		}
		currentBallType = bt;
	}

	/// <summary>
	/// Steps the size one enum value at a time and goes no further than Big; at Big nothing changes
	/// and no ball is resized.
	/// </summary>
	public static void IncCurrentSize(){
		if(currentBallSize >= BallSizeType.Small && currentBallSize < BallSizeType.Big){
			currentBallSize++;
			BallController[] balls = FindObjectsOfType<BallController>();
			foreach(BallController ball in balls){
				ball.SetSize();
			}
		}
	}

	public static void DecCurrentSize(){
		if(currentBallSize <= BallSizeType.Big && currentBallSize > BallSizeType.Small){
			currentBallSize--;
			BallController[] balls = FindObjectsOfType<BallController>();
			foreach(BallController ball in balls){
				ball.SetSize();
			}
		}
	}

	/// <summary>
	/// Instantiate runs the new ball's Awake, which sets its start angle; the velocity copied
	/// afterwards replaces that. The gravity scale is copied as it is rather than recomputed.
	/// Destroy takes effect at the end of the frame.
	/// </summary>
	public void ChangeToAcid(){
		BallController tmp_ball = Instantiate( acidBall, transform.position, Quaternion.identity) as BallController;
		tmp_ball.SetSize ();
		tmp_ball.GetComponent<Rigidbody2D>().velocity = GetComponent<Rigidbody2D>().velocity;
		tmp_ball.GetComponent<Rigidbody2D>().gravityScale = GetComponent<Rigidbody2D>().gravityScale;
		tmp_ball.ballSpeed = ballSpeed;
		Destroy(this.gameObject);	
	}

	public void ChangeToNormal(){
		BallController tmp_ball = Instantiate( normalBall, transform.position, Quaternion.identity) as BallController;
		tmp_ball.SetSize ();
		tmp_ball.GetComponent<Rigidbody2D>().velocity = GetComponent<Rigidbody2D>().velocity;
		tmp_ball.GetComponent<Rigidbody2D>().gravityScale = GetComponent<Rigidbody2D>().gravityScale;
		tmp_ball.ballSpeed = ballSpeed;
		Destroy(this.gameObject);
	}

	public void ChangeToWeak(){
		BallController tmp_ball = Instantiate( weakBall, transform.position, Quaternion.identity) as BallController;
		tmp_ball.SetSize ();
		tmp_ball.GetComponent<Rigidbody2D>().velocity = GetComponent<Rigidbody2D>().velocity;
		tmp_ball.GetComponent<Rigidbody2D>().gravityScale = GetComponent<Rigidbody2D>().gravityScale;
		tmp_ball.ballSpeed = ballSpeed;
		Destroy(this.gameObject);
	}

	public void ChangeToElectric(){
		BallController tmp_ball = Instantiate( electricBall, transform.position, Quaternion.identity) as BallController;
		tmp_ball.SetSize ();
		tmp_ball.GetComponent<Rigidbody2D>().velocity = GetComponent<Rigidbody2D>().velocity;
		tmp_ball.GetComponent<Rigidbody2D>().gravityScale = GetComponent<Rigidbody2D>().gravityScale;
		tmp_ball.ballSpeed = ballSpeed;
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Launches at startAngle with the minimum speed for whatever ballSpeed holds, then starts the
	/// periodic check; the default of 180 sends the ball straight down.
	/// </summary>
	void Awake () {
		SetAngle (startAngle);
		SetSize ();
		SetSpeed ();
		StartCoroutine ("CheckSpeed");
	}

	/// <summary>
	/// Runs for the life of the object and corrects speed only while gravity is off, since gravity
	/// changes the speed between checks.
	/// </summary>
	IEnumerator CheckSpeed(){
		while (true) {
			yield return new WaitForSeconds(10);
			if(GetComponent<Rigidbody2D> ().gravityScale == 0){
				SetSpeed ();
			}
		}
	}

	/// <summary>
	/// On trigger contact the block is destroyed by message rather than bounced off.
	/// </summary>
	void OnTriggerEnter2D (Collider2D other){
		if(other.gameObject.tag == "Block"){
			other.gameObject.SendMessage("DestroyBlock");
			
			GetComponent<AudioSource> ().PlayOneShot(soundAcidHitBlock);
		}
	}

	void OnCollisionEnter2D (Collision2D coll){
		if (coll.gameObject.tag == "Block") {
			BlockController tmp_block = coll.gameObject.GetComponent<BlockController>();

			if(tmp_block.block.bonus == BonusType.bonusNone){
				GetComponent<AudioSource> ().PlayOneShot(soundHitBlock);
			}else{
				GetComponent<AudioSource> ().PlayOneShot (soundHitBlockBonus);
			}


		} else if (coll.gameObject.tag == "Boundary") {
			GetComponent<AudioSource> ().PlayOneShot (soundHitWall);
		} else if (coll.gameObject.tag == "Player") {
			GetComponent<AudioSource> ().PlayOneShot (soundHitPlayer);
		}
	}

	void OnCollisionExit2D (Collision2D coll){
		if(isStopBall) return;

		SetSpeed ();

		// Tilts near-horizontal paths further in the direction they lean. Moving right at Angle
		// 90, adding 20 gives 110, so vy = cos(110°) times the minimum speed, about −0.34 of it,
		// and the ball now heads down. SetAngle resets the speed to the minimum, so SetSpeed
		// follows.
		if(Mathf.Abs(GetComponent<Rigidbody2D>().velocity.y) < 0.5f){
			if(Angle < 0){
				SetAngle(Angle + Random.Range(-15, -30));
			}else{
				SetAngle(Angle + Random.Range(15, 30));
			}
			SetSpeed();
		}

		if (coll.gameObject.tag == "Player") {
			cntWatchdog = watchdog;
			// Steers by where the ball hit the paddle: heading.x is the contact's horizontal
			// offset from the paddle centre, and a = atan2(half width, offset). The centre gives
			// 90 (straight up), the right edge 45 and the left edge 135. Half the width is
			// positive, so vy always points up, and the speed is kept. Unlike SetAngle, x comes
			// from the cosine here.
			ContactPoint2D contact = coll.contacts [0];
			Vector2 heading = contact.point - new Vector2 (coll.transform.position.x, coll.transform.position.y);
			float a = Mathf.Atan2 (coll.gameObject.GetComponent<Collider2D> ().bounds.size.x / 2, heading.x) * Mathf.Rad2Deg;
			float m = GetComponent<Rigidbody2D> ().velocity.magnitude;
			float vx = m * Mathf.Cos (a * Mathf.Deg2Rad);
			float vy = m * Mathf.Sin (a * Mathf.Deg2Rad);
			GetComponent<Rigidbody2D> ().velocity = new Vector2 (vx, vy);
		} else {
			// chong ket
			cntWatchdog--;
			// Starting from 8, the count drops below zero on the ninth exit without a paddle hit.
			// The ball then gets a push of addForce along (1,1) or (−1,−1), picked at random, and
			// the count restarts.
			if(cntWatchdog < 0){
				if(Random.Range(0, 100) > 50){
					GetComponent<Rigidbody2D>().AddForce(Vector2.one * -addForce);
				}else{
					GetComponent<Rigidbody2D>().AddForce(Vector2.one * addForce);
				}
				SetSpeed();
				cntWatchdog = watchdog;
			}
			SetSpeed();
		}
	}

	/// <summary>
	/// Copies only noDestroy and the raw gravity scale from the other ball, then resizes to the
	/// game-wide size.
	/// </summary>
	public void CopyFromBall( GameObject ball){
		BallController ball1 = ball.GetComponent<BallController> ();
		if(ball1 != null){
			noDestroy = ball1.noDestroy;
			GetComponent<Rigidbody2D>().gravityScale = ball.GetComponent<Rigidbody2D>().gravityScale;
			SetSize();
		}else{
			Debug.Log ("No BallController");
		}
	}

	public void IncSpeed(){
		if(ballSpeed == BallSpeedType.Slow){
			ballSpeed = BallSpeedType.Normal;
		}
		else if(ballSpeed == BallSpeedType.Normal){
			ballSpeed = BallSpeedType.Fast;
		}
	}

	public void DecSpeed(){
		if(ballSpeed == BallSpeedType.Fast){
			ballSpeed = BallSpeedType.Normal;
		}
		else if(ballSpeed == BallSpeedType.Normal){
			ballSpeed = BallSpeedType.Slow;
		}
	}

	/// <summary>
	/// The early return compares against the recorded ballSize, so a prefab whose ballSize already
	/// matches keeps its own prefab scale.
	/// </summary>
	public void SetSize(){
		if (currentBallSize == ballSize)
			return;

		switch (currentBallSize) {
		case BallSizeType.Small:
			transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
			ballSize = currentBallSize;
			break;
		case BallSizeType.Normal:
			transform.localScale = new Vector3(0.35f, 0.35f, 0.35f);
			ballSize = currentBallSize;
			break;
		case BallSizeType.Big:
			transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			ballSize = currentBallSize;
			break;

		}
	}

	public void SetGravity (float g){
		GetComponent<Rigidbody2D>().gravityScale = gravityScale*g;
	}

	/// <summary>
	/// Always uses the minimum speed of the band; callers that need the band enforced call SetSpeed
	/// afterwards.
	/// </summary>
	public void SetAngle (float angle){
		float vx = GetMinVelocity () * Mathf.Sin (angle * Mathf.Deg2Rad);
		float vy = GetMinVelocity () * Mathf.Cos (angle * Mathf.Deg2Rad);
		GetComponent<Rigidbody2D> ().velocity = new Vector2 (vx, vy);
	}

	/// <summary>
	/// With minVelocity 5, slowRatio 0.5 and a rate of 1, a slow ball's minimum is 2.5.
	/// </summary>
	private float GetMinVelocity(){
		switch (ballSpeed) {
		case BallSpeedType.Slow:
			return minVelocity * slowRatio * GameController.GetSpeedBallRate ();
		case BallSpeedType.Fast:
			return minVelocity * fastRatio * GameController.GetSpeedBallRate ();
		default:
			return minVelocity * GameController.GetSpeedBallRate ();
		}
	}

	private float GetMaxVelocity(){
		switch (ballSpeed) {
		case BallSpeedType.Slow:
			return maxVelocity * slowRatio * GameController.GetSpeedBallRate ();
		case BallSpeedType.Fast:
			return maxVelocity * fastRatio * GameController.GetSpeedBallRate ();
		default:
			return maxVelocity * GameController.GetSpeedBallRate ();
		}
	}
	

	/// <summary>
	/// Caps the speed at the maximum first, then raises it to the minimum while keeping direction;
	/// a zero velocity normalizes to zero, so a stopped ball stays stopped.
	/// </summary>
	private void SetSpeed(){
		if(GetComponent<Rigidbody2D> ().velocity.magnitude > GetMaxVelocity()){
			GetComponent<Rigidbody2D> ().velocity = Vector3.ClampMagnitude(GetComponent<Rigidbody2D> ().velocity, GetMaxVelocity ());
		}
		
		if(GetComponent<Rigidbody2D> ().velocity.magnitude < GetMinVelocity()){
			GetComponent<Rigidbody2D> ().velocity = GetComponent<Rigidbody2D>().velocity.normalized * GetMinVelocity();
		}
	}

	private void StopBall(){
		isStopBall = true;
		SetGravity(0);
		StartCoroutine ("StopBallFun");
	}

	/// <summary>
	/// Runs ten steps of 0.05 s, each lowering the cap by a tenth of the starting speed: from 8 the
	/// caps are 7.2, 6.4 and so on, reaching 0 at the tenth step after 0.5 s.
	/// </summary>
	IEnumerator StopBallFun(){
		float t = 0.5f;
		int i = 1;
		float v = GetComponent<Rigidbody2D> ().velocity.magnitude;

		while(GetComponent<Rigidbody2D> ().velocity.magnitude > 0){
			yield return new WaitForSeconds(t/10);
			float v_max = v - (v * i/10);
			if(i == 10)
				v_max = 0;
			GetComponent<Rigidbody2D> ().velocity = Vector3.ClampMagnitude(GetComponent<Rigidbody2D> ().velocity, v_max);
			i++;
		}
	}

	private void FeezeBall(){
		// Stores the velocity so that UnfeezeBall can restore it.
		last_speed = GetComponent<Rigidbody2D> ().velocity;
		GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
	}

	private void UnfeezeBall(){
		GetComponent<Rigidbody2D> ().velocity = last_speed;
		// Reapplies the band, since the speed type may have changed while the ball was frozen.
		SetSpeed ();
	}
}
