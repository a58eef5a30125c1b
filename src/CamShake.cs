/*
 * Jitters this object's local position by a random offset of up to shakeAmount while shake is
 * positive, then snaps it back to the position captured on enable. Other code reaches it through
 * the static Instance, which the first Awake sets.
 */
using UnityEngine;

public class CamShake : MonoBehaviour {

	private static CamShake _instance;
	
	public static CamShake Instance
	{
		get
		{
			return _instance;
		}
	}

	Transform camTransform;

	void Awake()
	{

		if (camTransform == null){
			camTransform = GetComponent(typeof(Transform)) as Transform;
		}
		if(_instance == null)
		{
			//If I am the first instance, make me the Singleton
			_instance = this;
		}
	}
	public float shake = 0f;
	public float shakeAmount = 0.7f;
	public float decreaseFactor = 1.0f;
	
	Vector3 originalPos;

	void OnEnable(){
		originalPos = camTransform.localPosition;
	}

	void Update(){
		if(shake > 0){
			camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;

			// Example: shake 0.5 with decreaseFactor 1 lasts about half a second.
			shake -= Time.deltaTime * decreaseFactor;
		}else{
			shake = 0f;
			camTransform.localPosition = originalPos;
		}
	}
}
