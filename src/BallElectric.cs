/*
 * Gives a ball periodic electric arcs. A coroutine fires one spark after each random wait of
 * timeMin to timeMax seconds, and one extra spark comes 0.6 s after start. Each spark is a Spark
 * clone running from this ball to a random object tagged Block, carries the explosion prefab and
 * thunder sound, and is destroyed after 0.5 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BallElectric : MonoBehaviour
{
	public GameObject explosion;
	public Spark thunder;
	public AudioClip soundThunder;
	public float timeMin=3;
	public float timeMax=5;
	// Use this for initialization
	void Start () {
		StartCoroutine("Thunder");
		Invoke("CreateThunder",0.6f);
	}
	
	IEnumerator Thunder()
	{
		while(true)
		{
			yield return new WaitForSeconds(Random.Range(timeMin,timeMax) );
			CreateThunder(1);
		}
	}

	GameObject[] GetRandomBlocks(int cnt){
		List<GameObject> new_arr = new List<GameObject>();
		GameObject[] blocks = GameObject.FindGameObjectsWithTag("Block");
		List<GameObject> blocks_list = new List<GameObject>();
		foreach(GameObject g in blocks){
			blocks_list.Add(g);
		}

		// Picks without replacement, so no block is chosen twice. With fewer blocks than cnt the
		// array is shorter, and with none it is empty and no spark is made.
		for(int i=0;i<cnt && blocks_list.Count>0;i++)
		{
			GameObject b = blocks_list[Random.Range(0,blocks_list.Count)];
			new_arr.Add(b);
			blocks_list.Remove(b);
		}
		return new_arr.ToArray();
	}

	List<Spark> CreateThunder(){
		return CreateThunder(1);
	}

	List<Spark> CreateThunder(int cnt){
		List<Spark> sp = new List<Spark>();
		GameObject[] blocks = GetRandomBlocks(cnt);
		for(int i=0;i<blocks.Length;i++){
			Spark new_thunder = Instantiate(thunder, transform.position, Quaternion.identity) as Spark;
			new_thunder.track_obj = gameObject;
			new_thunder.track_obj2 = blocks[i];
			new_thunder.explosion = explosion;
			new_thunder.explosionOnDestroy = true;
			new_thunder.soundThunder = soundThunder;
			sp.Add(new_thunder);
			Destroy(new_thunder.gameObject,0.5f);
		}
		
		// Detaches the ball from any parent after every burst, even an empty one.
		transform.parent = null;
		return sp;
	}
	

}
