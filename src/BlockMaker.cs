/*
 * Spawns cnt block clones evenly spaced on an ellipse of size amplitude, shifting each one's phase
 * by angleStep × i. Colours blend from blue toward green: with cnt 4 the factors are 0, 0.25, 0.5
 * and 0.75.
 */
using UnityEngine;

public class BlockMaker : MonoBehaviour {

	public BlockController bc;
	public Block block;
	public Vector2 amplitude;
	public Vector2 angleStep;
	public Vector2 angleStart;
	public int cnt;
	float angle;
	void Start () {
		for(int i=0;i<cnt;i++)
		{
			Vector3 pos = new Vector3(amplitude.x*Mathf.Sin(Mathf.Deg2Rad*(angle + angleStart.x)),
				amplitude.y*Mathf.Sin(Mathf.Deg2Rad*(angle + angleStart.y)));
			
			BlockController b = Instantiate(bc,transform.position + pos, Quaternion.identity) as BlockController; 
			b.block = new Block(block);
			
			b.block.angleStart += angleStep*i;
			b.block.col = Color.Lerp(Color.blue,Color.green,(float)i/cnt);
			angle += 360f/cnt;
		}
	}
}
