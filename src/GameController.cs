/*
 * Runs one round of the block game and carries progress between rounds. Static fields hold world,
 * level, lives, score and difficulty across scene loads, and the last* properties mirror them into
 * PlayerPrefs for continuing later. Start builds the level and waits for a tap, after which Update
 * launches a ball. Every Life change goes through its setter into CheckEndGame, which calls
 * GameOver to record the result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;
using System;

public class GameController : MonoBehaviour {
	/// <summary>
	/// Start restores the saved game only when this is set and a saved level exists.
	/// </summary>
	public static bool continueLastGame = false;

	public enum GameDifficultyType {Easy, Normal, Hard};
	/// <summary>
	/// Each last* property reads and writes PlayerPrefs directly. A value of -1 means nothing is
	/// saved.
	/// </summary>
	public static int lastLevelNum
	{
		set
		{
			PlayerPrefs.SetInt("lastLevelNum", value);
		} 
		get
		{
			return PlayerPrefs.GetInt("lastLevelNum", -1);
		}
	} 

	public static int lastWorldNum
	{
		set
		{
			PlayerPrefs.SetInt("lastWorldNum", value);
		} 
		get
		{
			return PlayerPrefs.GetInt("lastWorldNum", -1);
		}
	} 

	public static int lastLife
	{
		set
		{
			PlayerPrefs.SetInt("lastLife", value);
		} 
		get
		{
			return PlayerPrefs.GetInt("lastLife", -1);
		}
	} 

	public static int lastScore
	{
		set
		{
			PlayerPrefs.SetInt("lastScore", value);
		} 
		get
		{
			return PlayerPrefs.GetInt("lastScore", -1);
		}
	} 

	public static GameDifficultyType lastGameDifficulty
	{
		set
		{
			PlayerPrefs.SetInt("lastGameDifficulty", (int)value);
		} 
		get
		{
			return (GameDifficultyType)PlayerPrefs.GetInt("lastGameDifficulty", (int)GameDifficultyType.Normal);
		}
	} 

	public static GameController instance;
	/// <summary>
	/// Static, so the world and level chosen by NextLevel are what the next Start loads.
	/// </summary>
	public static int levelNum = -1;
	public static int worldNum = 0;
	public static int life;
	public static int score;
	public static GameDifficultyType gameDifficulty = GameDifficultyType.Normal;

	public BlockAfterTime[] bonusAT;
	public Transform bonusCreatePos;

	public const float SpeedBallEasy = 0.7f;
	public const float SpeedBallNormal = 1f;
	public const float SpeedBallHard = 1.3f;

	/// <summary>
	/// Example: Hard gives 1.3. An unknown value falls back to the Easy rate.
	/// </summary>
	public static float GetSpeedBallRate(){
		switch(gameDifficulty){
		case GameDifficultyType.Easy:
			return SpeedBallEasy;
		case GameDifficultyType.Normal:
			return SpeedBallNormal;
		case GameDifficultyType.Hard:
			return SpeedBallHard;
		default:
			return SpeedBallEasy;
		}
	}

	public AudioClip soundStartGame;
	public AudioClip soundEndGame;
	public AudioClip soundEndGameLoss;

	/// <summary>
	/// While true, ball creation, scoring and bonus drops are all held back.
	/// </summary>
	public bool waitToStart = false;
	public bool loadLevel = false;
	public List<Block> list_block;

	public MenuGameOver mGameOver;
	public MenuPause mPause;
	public MenuInfo mInfo;
	public MenuSaveMe mSaveMe;
	public MenuEndWorld mEndWorld;

	public BackgroundColor bg;
	public BallController normalBall;
	public BallController acidBall;
	public BallController weakBall;
	public BallController electricBall;

	public GameObject ballCreateEffect;

	public GameObject BoundaryLeft;
	public GameObject BoundaryTop;
	public GameObject BoundaryRigth;

	public bool isGameOver;
	public bool isSaveMe;

	public bool doubleScore = false;
	public bool tripleScore = false;

	private int startScore;

	bool isVibrate = true;

	bool didCompleteRewardedVideo = false; 
	AdsManager ads;

	/// <summary>
	/// gameStart drives the play time and the timed bonuses. lastActionTime, refreshed by taps and
	/// scoring, drives the idle bonus.
	/// </summary>
	DateTime gameStart;
	DateTime lastActionTime;
	bool isStarted;

	static System.Action<bool> bp;

	public static int UnlockedLevel(int worldNum){
		return PlayerPrefs.GetInt("unlockedLevel"+worldNum, 0);  //0 - only first level, 1 - first,second
	}
	public static void SetUnlockedLevel(int worldNum, int val){
		PlayerPrefs.SetInt("unlockedLevel"+worldNum, val);  //0 - only first level, 1 - first,second
	}

	/// <summary>
	/// Clears the saved game and restores three lives and zero score. The static world, level and
	/// difficulty are left unchanged.
	/// </summary>
	public static void ResetLastGame(){
		continueLastGame = false;
		lastLife = -1;
		lastScore = -1;
		lastLevelNum = -1;
		lastWorldNum = -1;
		lastGameDifficulty = GameController.GameDifficultyType.Normal;

		life = 3;
		score = 0;
	}

	/// <summary>
	/// Scans the worlds after the current one for the first that is active, purchased and needs no
	/// invite for level 0. It returns 0 if none qualifies or the current world is the last.
	/// Example: with four worlds, worldNum 1, world 2 inactive and world 3 qualifying, the result
	/// is 3.
	/// </summary>
	static int FindFirstWorld(){
		AllLevelsXML allLevels = AllLevelsXML.Load();
		int newWorld = 0;
		if(allLevels.worlds.Count-1 >= worldNum+1){
			int ws = 0;
			for(int i = worldNum+1; i < allLevels.worlds.Count; i++){
				if(allLevels.worlds[i].isActive && allLevels.worlds[i].IsPurchased && !allLevels.worlds[i].ShowInvite(0)){
					ws = i;
					break;
				}
			}
			newWorld = ws;
		} else {
			newWorld = 0;
		}
		return newWorld;
	}

	/// <summary>
	/// Example: with maxLevel 10 and levelNum 9, the check is 10 &lt;= 10, so play moves to level 0
	/// of the next qualifying world. A next level that needs an invite does the same.
	/// </summary>
	public static void NextLevel(){
		AllLevelsXML allLevels = AllLevelsXML.Load();
		if(allLevels.worlds[worldNum].maxLevel <= levelNum+1)
		{
			levelNum = 0;
			worldNum = FindFirstWorld();
		} else {
			if(allLevels.worlds[worldNum].ShowInvite(levelNum+1)){
				levelNum = 0;
				worldNum = FindFirstWorld();

			}else{
				levelNum++;
			}
		}

		
		Debug.Log("worldNum: " + worldNum);
		Debug.Log("levelNum: " + levelNum);
	}



	/// <summary>
	/// True only on a world's last level when another world follows it.
	/// </summary>
	public static bool IsMaxLevel(){

		AllLevelsXML allLevels = AllLevelsXML.Load();
		if(allLevels.worlds[worldNum].maxLevel <= levelNum+1 && allLevels.worlds.Count-1 >= worldNum+1){
			return true;
		}
		return false;
	}

	public static GameWorld GetCurrentWorld(){
		AllLevelsXML allLevels = AllLevelsXML.Load();
		return allLevels.worlds[worldNum];
	}

	/// <summary>
	/// Returns null unless the current level is the world's last. After the final world it wraps to
	/// world 0 without the checks that FindFirstWorld applies.
	/// </summary>
	public static GameWorld GetNextWorld(){
		AllLevelsXML allLevels = AllLevelsXML.Load();
		if(allLevels.worlds[worldNum].maxLevel <= levelNum+1){
			if(allLevels.worlds.Count-1 >= worldNum+1){
				return allLevels.worlds[worldNum+1];
			}else{
				return allLevels.worlds[0];//go to the begin
			}
		}
		return null;
	}

	void Awake(){
		Application.targetFrameRate = 60;
		BonusController.InitBonus();
	}

	/// <summary>
	/// Reads and writes the HUD counter. Every set, up or down, ends with CheckEndGame.
	/// </summary>
	public int Life 
	{ 
		get 
		{ 
			return HUD.Instance.Life;
		}
		set 
		{ 
			//ball out
			if(HUD.Instance.Life > value)
			{
				//camera shake
				CamShake.Instance.shake = 0.5f;

				//reset param's ball
				BallController.SetDefault();
	
				//vibrate
				if(isVibrate){
					Handheld.Vibrate ();
				}

				// With lives left, go back to waiting for a tap and clear balls and bonuses before
				// the next ball. At zero, CheckEndGame handles the loss.
				if(value >= 1){
					waitToStart = true;
					mInfo.gameObject.SetActive(true);

					RemoveAllBalls();
					RemoveAllBonuses();
				}
			}

			HUD.Instance.Life = value;
			CheckEndGame();
		} 
	} 

	void Start () {
		// GameController.instance is usable by other objects only after this runs.
		instance = this;

		isGameOver = false;
		isSaveMe = false;
		waitToStart = true;

		//set default ball
		BallController.SetDefault();

		isVibrate = MenuSettings.isVibrate;

		//for continue last game
		if(continueLastGame && lastLevelNum != -1){
			life = lastLife;
			score = lastScore;
			levelNum = lastLevelNum;
			worldNum = lastWorldNum;
			gameDifficulty = lastGameDifficulty;

			Debug.Log("Continue Last Game");

			Debug.Log("lastLife: " + lastLife);
			Debug.Log("lastScore: " + lastScore);
			Debug.Log("lastLevelNum: " + lastLevelNum);
			Debug.Log("lastWorldNum: " + lastWorldNum);

			HUD.Instance.Score = score;
			HUD.Instance.Life = life;
		}


		isStarted = false;
		gameStart = System.DateTime.Now;

		mGameOver.gameObject.SetActive(false);
		mPause.gameObject.SetActive(true);
		mInfo.gameObject.SetActive(true);
		mEndWorld.gameObject.SetActive(false);

		// Subtracted at game over to get the points earned in this level.
		startScore = score;

		Debug.Log("GameDifficulty: " + gameDifficulty);

		//+++ ads:OnCompleteRewardedVideo
		ads = FindObjectOfType<AdsManager>();
		// Removed again in OnDestroy, so the event stops reaching this controller once it is gone.
		if(ads != null)
		{
			ads.OnCompleteRewardedVideo += OnCompleteRewardedVideo;
		}
		//---


		Load();

		//create default list_block
		if(list_block == null)
		{
			list_block = new List<Block>();
		}

		if(loadLevel)
		{
			LoadLevel();
		}
		// waitToStart is true here, so this returns without a ball. The first ball comes from the
		// tap in Update.
		CreateBallWithEffect();

		#region bonus after time
			StartCoroutine("CheckBonusAfterTime");
		#endregion
	}
	//+++ ads:OnCompleteRewardedVideo
	void OnDestroy() {
		if(ads != null)
		{
			ads.OnCompleteRewardedVideo -= OnCompleteRewardedVideo;
		}
	}
	//---
	//bonus after time
	IEnumerator CheckBonusAfterTime(){
		// Ticks once a second and skips ticks while waiting or after game over.
		while(true){
			yield return new WaitForSeconds(1f);
			if(waitToStart || isGameOver){
				continue;
			}
			TimeSpan ts = System.DateTime.Now - gameStart; 
			foreach(BlockAfterTime bat in bonusAT){

				// Example: t 30 and howOften 20 drop a bonus when the whole seconds past 30 are 0,
				// 20, 40 and so on.
				if(ts.TotalSeconds > bat.t && bat.howOften > 0){
					if(((int)(ts.TotalSeconds - bat.t))%(int)bat.howOften==0)
					{
						BonusController.CreateBonus(bat.bonus, bonusCreatePos.position);
						Debug.Log("Bonus CheckBonusAfterTime 1");
					}
				}
			}
			ts = System.DateTime.Now - lastActionTime; 
			
			// More than 10 seconds without a tap or a score drops a random configured bonus and
			// restarts the idle clock.
			if(ts.TotalSeconds > 10){
				BlockAfterTime bat = bonusAT[UnityEngine.Random.Range(0, bonusAT.Length)];
				BonusController.CreateBonus(bat.bonus, bonusCreatePos.position);
				lastActionTime = System.DateTime.Now;
				Debug.Log("Bonus CheckBonusAfterTime 2");
			}

		}
	}

	/// <summary>
	/// Ends the special-ball bonus timers and shows the spawn effect for 2.5 seconds. The ball is
	/// created at 1.8 seconds, while the effect is still showing.
	/// </summary>
	void CreateBallWithEffect(){
		if(isGameOver || waitToStart){
			return;
		}
		TimerBonus.DestroyTimers(new BonusType[]{
			BonusType.bonusWeakBall,
			BonusType.bonusElectricBall,
			BonusType.bonusAcidBall
		});
		GameObject obj = Instantiate(ballCreateEffect,normalBall.transform.position, Quaternion.identity) as GameObject;
		Destroy(obj, 2.5f);
		Invoke("CreateBall", 1.8f);
	}

	void Update () {
		// Releasing the primary mouse button starts play. The play clock starts only on the first
		// tap of the level.
		if (waitToStart && Input.GetMouseButtonUp(0))
		{
			waitToStart = false;
			mInfo.gameObject.SetActive(false);
			CreateBallWithEffect();
			GetComponent<AudioSource>().PlayOneShot(soundStartGame);

			if(!isStarted){
				gameStart = System.DateTime.Now;
				isStarted = true;
			}

			lastActionTime = System.DateTime.Now;
			AdsManager.ADS_HideBanner();
		}
	}

	void CreateBall(){
		Instantiate(normalBall);
	}

	/// <summary>
	/// An out-of-range world resets play to world 0, level 0. An out-of-range level is moved on
	/// through NextLevel.
	/// </summary>
	void Load(){
		AllLevelsXML allLevels = AllLevelsXML.Load();
		//world error
		if(allLevels.worlds.Count <= worldNum){
			Debug.LogError("Error worldNum:" + worldNum + " levelNum:" + levelNum);
			worldNum = 0;
			levelNum = 0;
		}else//level error
		if(allLevels.worlds[worldNum].maxLevel <= levelNum){
			NextLevel();
		}

		//load lvl
		string path = "Levels/" + allLevels.worlds[worldNum].path + "/" + allLevels.GetLevelName(worldNum, levelNum);

		TimerBonus.DestroyAllTimer();

		Debug.Log(levelNum + " : " + path);
		if(path.Length != 0){
		//blocks
		Block b = new Block();
		b.pos = new Vector2(1, 1.5f);

		// Instantiated copies carry Clone in their names, so only previously loaded blocks go.
		// DestroyImmediate removes them now rather than at frame end.
		GameObject[] blocks = GameObject.FindGameObjectsWithTag("Block");
		foreach(GameObject g in blocks)
		if(g.name.Contains("Clone")){
			DestroyImmediate(g);
		}

		//load lvl
		LoadLeveLXML lvl = LoadLeveLXML.Load(path);

		if(lvl != null)
		{
			//---------------------------
			BackgroundColor bgc = GameObject.Find("BackgroundColor").GetComponent<BackgroundColor>();

			bgc.texSize = lvl.texSize;
			bgc.listBgParam = lvl.listBgParam;
			bgc.colorMix = lvl.colorMix;
			if(lvl.textureBumpMapPath != null){
				bgc.textureBumpMap = (Texture2D)Resources.Load("Bg/BumpMap/" + Path.GetFileNameWithoutExtension(lvl.textureBumpMapPath), typeof(Texture2D));
			}else{
				bgc.textureBumpMap = null;
			}
			
			foreach(BackgroundColorParam bgtp in bgc.listBgParam){
				if(bgtp.bgTexturePath != null){
					bgtp.bgTexture = (Texture2D)Resources.Load("Bg/64x64/" + Path.GetFileNameWithoutExtension(bgtp.bgTexturePath), typeof(Texture2D));
				}
			}

			bgc.CreateTexture();
			//---------------------------
			foreach(Block bl in lvl.blocks)
			{
				// A block whose prefab is missing is skipped. The others get their Block data, and
				// color only if the block allows it.
				UnityEngine.Object res = Resources.Load("Blocks/" + Path.GetFileNameWithoutExtension(bl.blockPath));
				if (res != null) {
					GameObject block = Instantiate(res, new Vector3(bl.pos.x, bl.pos.y), Quaternion.identity) as GameObject;
					BlockController bc = block.GetComponent<BlockController>();
					bc.block = bl;
					if(bc.changeColor)
					{
						bc.SetColor(bl.col);
					}
					block.transform.localEulerAngles = bl.rotation;
				}
			}
		}else{
			Debug.Log("XML LEVEL ERROR");
		}
		//---
		}
	}

	void LoadLevel(){
	}

	/// <summary>
	/// Shows the end world.
	/// </summary>
	/// <param name="gw">Game world.</param>
	public void ShowEndWorld(GameWorld gw){
		mEndWorld.gameObject.SetActive(true);
		mEndWorld.strImg = gw.imgPath;
		mEndWorld.worldName = gw.name;
		mEndWorld.inApp = gw.inApp;
	}

	public void CheckEndGame()
	{
		if (isGameOver)
			return;

		int blockCounter = CountBlocks();
		int bonusCounter = CountBonus();

		//win
		if (blockCounter <= 0) {
			StopBalls();
			PlayerController.Instance.ShootRocketOff();
			AdsManager.ADS_ShowBanner();
			if(bonusCounter <= 0){
				GameOver(true);
			}
		}
		//loss
		if (Life <= 0) {
			Debug.LogWarning ("REWARDED VIDEO");
			GameOver(false);
		}
	}

	/// <summary>
	/// Games the over.
	/// </summary>
	/// <param name="isWin">If set to <c>true</c> is win.</param>
	public void GameOver(bool isWin)
	{
		TimeSpan ts = System.DateTime.Now - gameStart; 
		
		FacebookManager.FBLogAppEvent("GameOver_" + isWin);
		
		isGameOver = true;
		if (mGameOver != null) {
			GlobalHelper.CURRENT_SCORE = HUD.Instance.Score;
			GlobalHelper.TOTAL_SCORE = HUD.Instance.Score;
			GlobalHelper.HI_SCORE = HUD.Instance.Score;
			
			TimerBonus.DestroyAllTimer();
			
			PlayerController.Instance.ShootRocketOff();
			
			mPause.gameObject.SetActive(false);
			Time.timeScale = 1f;
			
			mGameOver.timeGame = string.Format("{0:00}:{1:00}",ts.Minutes, ts.Seconds);
			mGameOver.isWin = isWin; 
			mGameOver.score = HUD.Instance.Score;
			mGameOver.life = HUD.Instance.Life;
			mGameOver.scoreLevel = HUD.Instance.Score - startScore;
			mGameOver.gameObject.SetActive(true);
			
			//for continue
			life = HUD.Instance.Life;
			score = HUD.Instance.Score;

			FacebookManager fb = FacebookManager.FindFB();
			if(fb != null){
				fb.FBUserScore(GlobalHelper.HI_SCORE);
			}
			//social hiscore
			if (Social.localUser.authenticated) {
				Social.ReportScore(GlobalHelper.HI_SCORE, Config.GC_HI_SCORE, (bool success) => {
					if(success){
						Debug.Log("Social: [" + Config.GC_HI_SCORE+"], "+GlobalHelper.HI_SCORE);
					}else{
						Debug.Log("Social: Error[" + Config.GC_HI_SCORE+"], "+GlobalHelper.HI_SCORE);
					}
				});
			}
			//loss
			if(!isWin){
				life = 3;
				score = 0;
				GetComponent<AudioSource>().PlayOneShot(soundEndGameLoss);
				
				ResetLastGame();
			}
			else
				//win
			{
				GetComponent<AudioSource>().PlayOneShot(soundEndGame);
				
				// Example: with stored progress 2 and levelNum 4, Max(2, 5) unlocks 5 and never
				// lowers earlier progress.
				SetUnlockedLevel(worldNum, Mathf.Max(UnlockedLevel(worldNum), levelNum+1));

				//move to next level
				lastLife = HUD.Instance.Life;
				lastScore = HUD.Instance.Score;
				lastLevelNum = levelNum+1;
				lastWorldNum = worldNum; 
				lastGameDifficulty = gameDifficulty;
				
				continueLastGame = false;
				
				PlayerPrefs.Save();

				if(BrasariaApi.Instance != null){
					GameState gs = new GameState();
					gs.life = lastLife;
					gs.score = lastScore;
					gs.levelNum = lastLevelNum;
					gs.worldNum = lastWorldNum;
					gs.gameDifficulty = lastGameDifficulty;
					gs.hi_score = GlobalHelper.HI_SCORE;
					gs.time = System.DateTime.Now;
					BrasariaApi.Instance.GameState(gs);
				}
				AdsManager.ADS_ShowFullscreen();
			}
		}
		StopBalls();
	}
	
	//ok rewarded video
	public void CloseRewardedVideo()
	{
		if(isSaveMe)
		{
			isSaveMe = false;
			mSaveMe.gameObject.SetActive(false);
			mPause.gameObject.SetActive(true);
			if(didCompleteRewardedVideo)
			{
				CreateBallWithEffect();
			}
			else
			{
				GameOver(false);
			}
		}
		
		if(!mPause.gameObject.activeInHierarchy && Time.timeScale == 0)
		{
			Time.timeScale = 1;
		}
	}

	public void CompleteRewardedVideo(int cnt)
	{
		// Goes through the Life setter, so CheckEndGame runs.
		Life += cnt;
		
		didCompleteRewardedVideo = true;
	}

	//+++ ads:OnCompleteRewardedVideo
	public void OnCompleteRewardedVideo(int reward)
	{
		CompleteRewardedVideo(reward);
	}
	
	public void OnCacheRewardedVideo()
	{
	}
	//---

	public void StopBalls(){
		// Each Ball-tagged object gets the message, as in the freeze methods below.
		GameObject[] balls = GameObject.FindGameObjectsWithTag("Ball");
		foreach(GameObject ball in balls){
			ball.SendMessage("StopBall");
		}
	}

	public void FeezeBalls(){
		GameObject[] balls = GameObject.FindGameObjectsWithTag("Ball");
		foreach(GameObject ball in balls){
			ball.SendMessage("FeezeBall");
		}
	}

	public void UnfeezeBalls(){
		GameObject[] balls = GameObject.FindGameObjectsWithTag("Ball");
		foreach(GameObject ball in balls){
			ball.SendMessage("UnfeezeBall");
		}
	}

	public int CountBonus(){
		BonusController[] blocks = (BonusController[])FindObjectsOfType (typeof(BonusController));	
		return blocks.Length;
	}

	public int CountBlocks()
	{
		// Only required, undestroyed blocks count toward the win.
		BlockController[] blocks = (BlockController[])FindObjectsOfType (typeof(BlockController));
		int ret = 0;
		foreach (BlockController bc in blocks) {
			if(bc.required && !bc.destroyed){
				ret++;
			}
		}
		return ret;
	}

	public void RemoveAllBalls(){
		//destroy all balls
		GameObject[] balls = GameObject.FindGameObjectsWithTag("Ball");
		foreach(GameObject ball in balls){
			Destroy(ball);
		}
	}
	public void RemoveAllBonuses(){
		//destroy all bonus
		GameObject[] balls = GameObject.FindGameObjectsWithTag("Bonus");
		foreach(GameObject ball in balls){
			Destroy(ball);
		}
	}
	public void ResetGame()
	{
		// Costs a life through the setter, running the lost-ball handling.
		Life -= 1;
	}

	public void IncLife(){
			Life += 1;
	}

	public void DecLife(){
		Life -= 1;
	}
	public void AddScore(int score_to_add)
	{
		if(isGameOver || waitToStart){
			return; //ignore score
		}
		// Multipliers stack: 10 points with both active becomes 20, then 60.
		score_to_add = doubleScore ? 2*score_to_add : score_to_add;
		score_to_add = tripleScore ? 3*score_to_add : score_to_add;
		HUD.Instance.Score += score_to_add;

		lastActionTime = System.DateTime.Now;
	}

	public void FBInviteSuccess(){
		Debug.Log("FB: add 1 life");
		Life += 1;
	}

	void OnDrawGizmos(){
		// Draws a translucent red box in the editor.
		Gizmos.color = new Color(1, 0,0 ,0.2f);
		Gizmos.DrawCube(this.transform.position, new Vector3(2, 3.5f, 0.3f));
	}
}
