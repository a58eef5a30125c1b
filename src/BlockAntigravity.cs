/*
 * Each physics step, pushes every Ball-tagged collider within radius r straight away from the
 * block. When a particle effect is assigned, it also pulses that radius and the effect's size.
 */
using UnityEngine;

public class BlockAntigravity : MonoBehaviour {

	public float force=10;
	public float forceMax=2;
	public float radius=1;
	public float angleStep=1;
	public ParticleSystem effect;
	float angle;
	float r;
	// Use this for initialization
	void Start () {
		r = radius;
		angle = Random.Range(0,360);
	}
	
	

	void FixedUpdate () {
		Collider2D[] coll = Physics2D.OverlapCircleAll(new Vector2(transform.position.x, transform.position.y), r);
		for(int i=0;i<coll.Length;i++) 
		{
			if(coll[i].tag=="Ball")
			{
				float dist = Vector3.Distance(transform.position, coll[i].transform.position);
				
				float dx = coll[i].transform.position.x - transform.position.x;
				float dy = coll[i].transform.position.y - transform.position.y;
				
				float angle = Mathf.Atan2(dy, dx)*Mathf.Rad2Deg;
				// The push is inverse-square, capped at forceMax. With force 10 and a ball 2 units
				// away, 10/4 = 2.5 is cut to the default cap of 2.
				float var_force = Mathf.Min(force/(dist*dist),forceMax);
				
				float forceX = var_force*Mathf.Cos(angle*Mathf.Deg2Rad);
				float forceY = var_force*Mathf.Sin(angle*Mathf.Deg2Rad);
				coll[i].gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(forceX,forceY));
				
				
			}
		}
		if(effect!=null)
		{
			// Uses the field angle, not the local one above, so r swings between 0 and radius.
			// Without an effect, r stays at radius.
			r = radius * Mathf.Abs(Mathf.Sin(angle*Mathf.Deg2Rad));
			effect.startSize = r*2;
			angle+=angleStep;
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.color = new Color(0.6f,0f,1f,0.25f);
		Gizmos.DrawSphere(transform.position,radius);
	}
}
