/*
 * Blinks for a set duration: Play starts it on, and each Update advances the time, switches on or
 * off every interval and records whether this frame changed the state, which IsStateChanged
 * reports until the next Update.
 */
using UnityEngine;

/// <summary>
/// OnOff:	switches on and off every interval for a while (blinking)
/// </summary>
[System.Serializable]
public class OnOff {
	private float m_interval;
	private float m_duration;
	private float m_time;
	private bool m_playing;
	private bool m_on;
	private bool m_stateChanged;

	public virtual void Play(float _interval, float _duration) {
		m_interval = _interval;
		m_duration = _duration;
		m_time = 0;
		m_playing = true;
		m_on = true;
		m_stateChanged = true;
	}

	public virtual void Stop() {
		m_stateChanged = m_playing;
		m_playing = false;
	}

	public virtual void Update() {
		m_stateChanged = false;
		if (!m_playing) {
			return;
		}

		m_time += Time.deltaTime;
		if (m_time >= m_duration) {
			Stop();
			return;
		}

		// Example: with interval 0.2, time 0.45 gives floor 2, even, so on; time 0.25 gives 1, so
		// off.
		bool on = (Mathf.FloorToInt(m_time / m_interval) % 2 == 0);
		m_stateChanged = (on != m_on);
		m_on = on;
	}

	public virtual bool IsStateChanged() {
		return m_stateChanged;
	}

	public virtual bool IsPlaying() {
		return m_playing;
	}

	public virtual bool IsOn() {
		return m_on;
	}
}
