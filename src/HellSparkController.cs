/*
 * A short-lived effect attached to the player. On Start it locks the player's movement and freezes
 * all balls, and it destroys itself after 2.5 seconds. While alive it destroys each Block it
 * touches. OnDestroy unlocks the player and unfreezes the balls.
 */
using UnityEngine;
using System.Collections;

public class HellSparkController : MonoBehaviour {
	public GameObject hellSparkEffect;
	public GameObject expolsionEffect;
	public float timeStart;

	private int cnt;
	private GameObject player;

	// Use this for initialization
	void Start () {
		cnt = 0;
		player = GameObject.FindGameObjectWithTag("Player");
		GameObject effect = Instantiate(hellSparkEffect, player.transform.position, Quaternion.identity) as GameObject;
		transform.position = new Vector3(player.transform.position.x, player.transform.position.y);
		effect.transform.parent = transform;
		transform.parent = player.transform;

		Destroy(gameObject, 2.5f);

		player.SendMessage("LockMove");

		this.transform.localScale = new Vector3(transform.localScale.x, 0.1f, transform.localScale.z);

		GameController.instance.FeezeBalls();
		StartCoroutine(Time1_10s());
	}

	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator Time1_10s(){
		// Height rises from 0.1 by 0.05 every 0.1 seconds, about 18 steps to reach 1. After that,
		// the volume drops by 0.2 every 0.05 seconds.
		while(transform.localScale.y < 1){
			yield return new WaitForSeconds(0.1f);
			this.transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y + 0.05f, transform.localScale.z);
			this.GetComponent<AudioSource>().pitch = Random.Range(0.5f, 1.5f);
		}
		while(this.GetComponent<AudioSource>().volume > 0f){
			yield return new WaitForSeconds(0.05f);
			this.GetComponent<AudioSource>().volume -= 0.2f;
		}
	}

	void OnTriggerEnter2D(Collider2D coll) {
		if (coll.gameObject.tag == "Block"){
			coll.gameObject.SendMessage("DestroyBlock");
			GameObject expEff = Instantiate(expolsionEffect, coll.transform.position, Quaternion.identity) as GameObject;
			Destroy(expEff, 3.0f);
			cnt++;
		}
	}

	void OnDestroy(){
		// The player is looked up again and null-checked before unlocking it.
		player = GameObject.FindGameObjectWithTag("Player");
		if(player != null)
		{
			player.SendMessage("UnlockMove");
			
		}
		GameController.instance.UnfeezeBalls();
	}
}
