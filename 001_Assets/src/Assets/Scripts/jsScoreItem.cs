/*
 * Base for collectable items. msgCollided makes the body physical, moves it to the ScoreItem
 * layer, plays its sound and starts a five-second timer. Update counts that timer down, except
 * while paused, and then destroys the object.
 */
using System;
using UnityEngine;

[System.Serializable]
public class jsScoreItem : MonoBehaviour
{
	public int itemType;
	public int bonus;
	
	[HideInInspector]
	public bool bCollided;
	protected float fCollidedTime;
	
	public jsScoreItem() {
	}
	
	public virtual void Awake() {
		useGUILayout = false;
	}

	public virtual void Start ()
	{
		
	}
	
	public virtual void Update() {
		if(GD.bPause) return;
		
		if(bCollided){
			fCollidedTime -= Time.deltaTime;
			if(fCollidedTime < 0)
				Destroy(gameObject);
		}
	}

	public virtual void msgCollided ()
	{
		gameObject.GetComponent<Rigidbody>().isKinematic = false;
		bCollided = true;
		fCollidedTime = 5.0f;
		
		gameObject.layer = LayerMask.NameToLayer("ScoreItem");
		gameObject.GetComponent<AudioSource>().Play();
	}

	public virtual void Main ()
	{
	}
}
