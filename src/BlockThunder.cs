/*
 * Spawned as a BlockController follow-up, it receives the destroyed block through iBlock. It then
 * fires up to three Spark arcs from its own position to random other Block objects. The sparks are
 * parented to this object, which detaches and destroys itself after 0.5 s, taking the sparks with
 * it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BlockThunder : MonoBehaviour, iBlock {
	public GameObject explosion;
	public Spark thunder;
	public AudioClip soundThunder;
	GameObject parentBlock;
	// Use this for initialization
	void Start () {
		UnityEngine.Random.InitState((int)System.DateTime.Now.Ticks);
	}
	
	public void DestroyBlock(GameObject block)
	{
		parentBlock = block;
		CreateThunder(3);
	}
	
	GameObject[] GetRandomBlocks(int cnt){

		List<GameObject> new_arr = new List<GameObject>();
		GameObject[] blocks = GameObject.FindGameObjectsWithTag("Block");
		List<GameObject> blocks_list = new List<GameObject>();
		foreach(GameObject g in blocks)
		{
			// Leaves out both the destroyed block and this object's own parent, so arcs never
			// target their source.
			if(g!=parentBlock)
			{
				if(transform.parent==null)
				{
					blocks_list.Add(g);
				}
				else if(g!=transform.parent.gameObject)
				{
					blocks_list.Add(g);
				}
			}
		}

		// Picks without replacement, so fewer candidates than cnt gives fewer arcs.
		for(int i =0;i<cnt && blocks_list.Count > 0;i++)
		{
			GameObject b = blocks_list[UnityEngine.Random.Range(0,blocks_list.Count)];
			new_arr.Add(b);
			blocks_list.Remove(b);
		}
		return new_arr.ToArray();
	}
	
	void CreateThunder(int cnt){
		GameObject[] blocks = GetRandomBlocks(cnt);
		for(int i=0;i<blocks.Length;i++){
			Spark new_thunder = Instantiate(thunder, transform.position, Quaternion.identity) as Spark;
			new_thunder.track_obj = gameObject;
			new_thunder.track_obj2 = blocks[i];
			new_thunder.explosion = explosion;
			new_thunder.explosionOnDestroy = true;
			new_thunder.transform.parent = transform;
			new_thunder.soundThunder = soundThunder;
		}
		transform.parent = null;
		Destroy(gameObject,0.5f);
	}
	
	void DestroyEffect(Vector3 pos)
	{
		GameObject ex = (GameObject) Instantiate(explosion, pos, Quaternion.identity);
		Destroy(ex,3);
	}
	void OnDestroy(){
	}
}
