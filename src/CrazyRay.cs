/*
 * The crazy ray of the bonusCrazyRay bonus. Instance is the live ray, so that only one is made.
 */
using UnityEngine;

public class CrazyRay : MonoBehaviour {
	private static CrazyRay instance;

	public static CrazyRay Instance {
		get {
			return instance;
		}
	}

	void Awake () {
		instance = this;
	}

	void OnDestroy () {
		if (instance == this) {
			instance = null;
		}
	}
}
