/*
 * Sits on a timer prefab that BonusController makes when a timed bonus is caught. When its time
 * (scaled seconds, so a pause stops it) runs out, it undoes the effect that DoBonus set and
 * destroys itself. DestroyTimers and DestroyAllTimer end timers without undoing anything, because
 * their callers have already set what follows. A new timer of a bonus ends the running timer of the
 * same bonus that way, so a bonus caught twice runs from the latest catch and is undone once.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimerBonus : MonoBehaviour {
	private static List<TimerBonus> timers = new List<TimerBonus>();

	public BonusType bonus;
	public float time = 10f;

	void Awake () {
		DestroyTimers(new BonusType[] {bonus});
		timers.Add(this);
	}

	void Start () {
		Invoke("EndBonus", time);
	}

	void OnDestroy () {
		timers.Remove(this);
	}

	public static void DestroyTimers(BonusType[] types) {
		foreach(TimerBonus tb in timers.ToArray()) {
			if(System.Array.IndexOf(types, tb.bonus) >= 0) {
				tb.Stop();
			}
		}
	}

	public static void DestroyAllTimer() {
		foreach(TimerBonus tb in timers.ToArray()) {
			tb.Stop();
		}
	}

	void Stop () {
		timers.Remove(this);
		CancelInvoke("EndBonus");
		Destroy(gameObject);
	}

	void EndBonus () {
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		switch(bonus) {
		case BonusType.bonusWeakBall:
		case BonusType.bonusAcidBall:
		case BonusType.bonusElectricBall:
			BallController.SetCurrnetBallType(BallType.Normal);
			break;
		case BonusType.bonusLowGravity:
		case BonusType.bonusHighGravity:
			BallController.SetCurrnetGravityScale(0);
			break;
		case BonusType.bonusSlowBall:
			BallController.IncCurrnetBallSpeed();
			break;
		case BonusType.bonusFastBall:
			BallController.DecCurrnetBallSpeed();
			break;
		case BonusType.bonusBigBall:
			BallController.DecCurrentSize();
			break;
		case BonusType.bonusSmallBall:
			BallController.IncCurrentSize();
			break;
		case BonusType.bonus2xScore:
			GameController.instance.doubleScore = false;
			break;
		case BonusType.bonus3xScore:
			GameController.instance.tripleScore = false;
			break;
		case BonusType.bonusRocket:
			if(player != null) {
				player.SendMessage("ShootRocketOff");
			}
			break;
		case BonusType.bonusSwapDirections:
			if(player != null) {
				player.GetComponent<PlayerController>().flipX = false;
			}
			break;
		case BonusType.bonusBigPad:
		case BonusType.bonusSmallPad:
			if(player != null) {
				player.SendMessage("SetSize", PaddleSizeType.Normal);
			}
			break;
		}
		Stop();
	}
}
