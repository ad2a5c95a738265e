/*
 * Turns left and right press and release events into a per-frame rotation amount that fades in
 * while held and fades out linearly after release. Down and Up change state, and Update must run
 * each frame to advance m_fade and m_angleDelta from Time.time. GetDeltaAngle and GetFade read the
 * result, scaled by the accelerometer's y reading when GD.bTapMode is false.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Rotator
{
	[System.NonSerialized]
	public static float FADEIN_DELAY = 0.5f;
	[System.NonSerialized]
	public static float INERTIA_TM = 0.2f;
	
	private bool m_isLeft;
	private bool m_isPressed;
	private float m_angleDelta;
	private float m_fade;
	private float m_fadeDst;
	private float m_oldTime;
	
	public Rotator() {
	}
	
	public virtual void Init() {
		m_isLeft = false;
		m_isPressed = false;
		m_angleDelta = 0;
		m_fade = 0;
		m_oldTime = 0;
		m_fadeDst = 0;
	}
	
	public virtual void Down(bool isLeft) {
		// A new press is ignored until the previous fade-out has brought m_fade down to 0.
		if(IsRotating()) return;
		
		m_oldTime = Time.time;
		m_isLeft = isLeft;
		m_isPressed = true;
		m_angleDelta = 0.01f;
		m_fade = 0.01f;
	}
	
	public virtual void Up(bool isLeft) {
		if(m_isPressed == false || isLeft != m_isLeft)
			return;
		m_oldTime = Time.time;
		m_isLeft = isLeft;
		m_isPressed = false;
		m_fadeDst = m_fade;
	}
	
	public virtual float GetFade() {
		return !GD.bTapMode ? m_fade * Mathf.Abs(Accelerometer.GetVal().y * 6f) : m_fade;		
	}
	
	public virtual bool IsLeft() {
		return m_isLeft;
	}
	
	public virtual bool IsRotating() {
		return m_fade > 0.0001f;
	}
	
	public virtual float GetDeltaAngle() {
		float rate = !GD.bTapMode ? Mathf.Abs(Accelerometer.GetVal().y * 6f) : 1;
		return !m_isLeft ? m_angleDelta * rate : -m_angleDelta * rate;
	}
	
	public virtual float GetInertiaTM() {
		return !GD.bTapMode ? 0.01f : INERTIA_TM;
	}
	
	public virtual void Update() {
		if(m_isPressed) {
			// Holding for 0.25s gives m_fade 0.5 with the 0.5s delay; m_angleDelta reaches 1 after
			// GetInertiaTM seconds.
			m_fade = Mathf.Clamp((Time.time - m_oldTime) / FADEIN_DELAY,0.01f,1);			
			m_angleDelta = Mathf.Clamp((Time.time - m_oldTime) / GetInertiaTM(),0.01f,1);
		}
		else if(m_oldTime != 0) {
			// Inertia
			m_angleDelta = 0;
			m_fade = m_fadeDst * ( 1 - Mathf.Min(Mathf.Max(0,(Time.time - m_oldTime) / GetInertiaTM()),1));
			
			if((Time.time - m_oldTime) > GetInertiaTM()){
				m_oldTime = 0;
				m_angleDelta = 0;
				m_fade = 0;
			}
		}
	}
}
