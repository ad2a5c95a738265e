/*
 * Keeps the main camera behind and above this object with damped yaw, and adds a decaying shake
 * after msgVibrate. Update advances the shake offset, and LateUpdate places the camera after
 * objects have moved.
 */
using System;
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class jsCameraFollow : MonoBehaviour
{
	private float VIBRATE_DUARATION;
	private float VIBRATE_WIDTH;

	private float m_vibratTm;
	private Vector3 m_vVibrate;
	
	private  float distance;
	private  int height;
	private  float heightDamping;
	private  float rotationDamping;
	public  Vector3 vTargetDeltaPos;

	// Private memeber data
	private Transform cam;
	private Transform me;

	public jsCameraFollow() {
		VIBRATE_DUARATION = 0.8f;
		VIBRATE_WIDTH = 0.1f;
		distance = 4.5f;
		height = 3;
		heightDamping = 3f;
		rotationDamping = 4f;
		vTargetDeltaPos = new Vector3(0.0f, 2.0f, 0.0f);
	}

	public virtual void Awake ()
	{
		GameObject mainCam = GameObject.Find("Main Camera");
		cam = mainCam.transform;
		me = transform;
	}

	public virtual void msgVibrate ()
	{
		m_vibratTm = VIBRATE_DUARATION;
	}

	public virtual void Update ()
	{
		if(m_vibratTm > 0){
			m_vibratTm = Mathf.Max(0,m_vibratTm-Time.deltaTime);
			float ratio = Util.Smooth(m_vibratTm / VIBRATE_DUARATION);
			
			// The x angle term is multiplied by 0, so x is just 0.07 times ratio, while y swings
			// through four cosine cycles as the shake fades.
			m_vVibrate.x = VIBRATE_WIDTH * ratio * Mathf.Cos((1-ratio) * 0 * Mathf.PI) * 0.7f;
			m_vVibrate.y = VIBRATE_WIDTH * ratio * Mathf.Cos((1-ratio) * 8 * Mathf.PI);
		}
	}
	
	public virtual void LateUpdate() {
					
		if(!me)
			return;
		
		float playerRot = me.eulerAngles.y;
		float playerHeight = me.position.y + height;
		
		float camRot = cam.eulerAngles.y;
		float camHeight = cam.position.y;
		
		camRot = Mathf.LerpAngle(camRot, playerRot, rotationDamping * Time.deltaTime);
		
		camHeight = playerHeight;
					
		Quaternion curRot = Quaternion.Euler(0, camRot, 0);
		Vector3 campos = me.position - (curRot * Vector3.forward) * distance;
	
		campos.y = camHeight;
		Vector3 targetLoaded = me.position + me.TransformDirection(vTargetDeltaPos);
		
		// Rotating the offset into the view frame and adding it to both position and target shifts
		// the view sideways without turning it.
		Vector3 camRotation = Quaternion.LookRotation(targetLoaded - campos) * m_vVibrate;
		cam.position = campos + camRotation;
		cam.LookAt(targetLoaded + camRotation);
	}
}
