/*
 * Runs a start countdown from Update. After the initial delay it shows 3, 2, 1 and 0, each visible
 * for 0.9s with a 0.1s hidden gap. It sets done when the count passes below 0.
 */
using System;
using UnityEngine;

[System.Serializable]
public class StartCounter
{
	private  float VISIBLE_TM = 0.9f;
	private  float HIDE_TM = 0.1f;

	private int m_nCount;
	private bool m_bCoundtDone;

	private float m_fDuaringTm;
	private float m_fOldTm;
	private bool m_bVisible;

	private bool m_bPause;

	private bool m_bChangedCounter;
	
	public StartCounter() {
		Init(4);
	}
	
	public virtual void Init(float _delayTm) {
		m_nCount = 3;
		m_fDuaringTm = 0;
		m_fOldTm = 0;
		m_bCoundtDone = false;
		m_bPause = false;
		m_fDuaringTm = _delayTm;
	}
	
	public virtual bool IsCountDone() {
		return m_bCoundtDone;
	}
	
	public virtual bool IsVisible() {
		return !m_bCoundtDone && m_bVisible;
	}
	
	public virtual bool IsChangedCounter() {
		return !m_bCoundtDone && m_bChangedCounter;
	}
	
	public virtual int GetCount() {
		return m_nCount;
	}
	
	public virtual void Update() {
		if(m_bCoundtDone || m_bPause) return;
		
		m_bChangedCounter = false;
		// An m_fOldTm of 0 marks the first tick; Pause(false) restamps it so paused time is not
		// counted.
		if(m_fOldTm == 0) {
			m_fOldTm = Time.time;
			m_bVisible = false;
			// Starts at 4 because the first visible phase decrements before showing.
			m_nCount = 4;
		}
		else if((Time.time - m_fOldTm) > m_fDuaringTm) {
			m_bVisible = !m_bVisible;
			m_fDuaringTm = !m_bVisible ? HIDE_TM : VISIBLE_TM;
			
			m_fOldTm = Time.time;
			if(m_bVisible){
				m_nCount--;
				m_bChangedCounter = true;
				if(m_nCount < 0)
					m_bCoundtDone = true;
			}
		}
	}

	public virtual void Pause(bool _pause) {
		m_bPause = _pause;
		if(!m_bPause)
			m_fOldTm = Time.time;
	}

}
