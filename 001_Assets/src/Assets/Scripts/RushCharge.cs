/*
 * Tracks a 0 to 1 charge that fills while charging, drains after Consume and is briefly pushed
 * down by Resist. Update must run each frame, and IsConsumed is true only from the Update in which
 * the drain finishes until the next Update.
 */
using System;
using UnityEngine;

[System.Serializable]
public class RushCharge
{
	/// <summary>
	/// Filling from 0 to 1 takes 15 seconds; draining at CONSUM_SPEED takes 12.
	/// </summary>
	private  float CHARGE_SPEED = 3.0f / 45.0f;
	private  float CONSUM_SPEED = 3.0f / 36.0f;
	
	private float m_fVal;
	private bool m_bCharge;
	private float m_fResistSpeed;
	private bool m_bComsumed;
	
	public RushCharge() {
		m_bCharge = true;
		m_fVal = 0;
		m_fResistSpeed = 0;
		m_bComsumed = false;
	}
	
	public virtual bool IsFull() {
		return m_fResistSpeed < 0.001f && m_bCharge && m_fVal > 0.999f;
	}
	
	public virtual float GetVal() {
		return m_fVal;
	}
	
	public virtual void Resist() {
		m_fResistSpeed = (CHARGE_SPEED / 2);
	}
	
	public virtual void Consume() {
		m_bCharge = false;
	}
	
	public virtual bool IsConsume() {
		return !m_bCharge;
	}
	
	public virtual bool IsConsumed() {
		return m_bComsumed;
	}
	
	public virtual void MakeFull() {
		m_fResistSpeed = 0;
		m_fVal = 1.0f;
	}
	
	public virtual void Update() {
		m_bComsumed = false;

		if(m_fResistSpeed > 0) {
			m_fVal = Mathf.Max(0,m_fVal - m_fResistSpeed * Time.deltaTime);
			// Resist starts at 1/30 per second and loses 0.1 per second, so it lasts about a third
			// of a second and blocks charging meanwhile.
			m_fResistSpeed -= (Time.deltaTime * 0.10f);
			if(m_fResistSpeed < 0.001f)
				m_fResistSpeed = 0;
		}
		if(m_fResistSpeed < 0.001f && m_bCharge && m_fVal < 1) {
			m_fVal = Mathf.Min(m_fVal + CHARGE_SPEED * Time.deltaTime,(float)1);
		}
		else if(m_bCharge == false)
		{
			m_fVal = Mathf.Max(0,m_fVal - (CONSUM_SPEED * Time.deltaTime));
			if(m_fVal <= 0.01f){				
				m_bCharge = true;
				m_bComsumed = true;
			}
		}
	}
}
