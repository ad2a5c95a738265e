/*
 * Loads its frames once in the constructor; Update then advances a time that loops within the
 * duration, and OnGUI draws the frame that time falls in at the set position and size, drawing
 * nothing while stopped.
 */
using UnityEngine;

/// <summary>
/// TxAnimator:	frame animation of the textures "Textures/" + prefix + frame number, drawn through UIUtil
/// </summary>
[System.Serializable]
public class TxAnimator {
	private Texture2D[] m_frames;
	private float m_duration;
	private float m_time;
	private bool m_playing;

	private float m_x;
	private float m_y;
	private float m_cx;
	private float m_cy;

	public TxAnimator(string _prefix, int _frameCnt, float _duration, bool _playing) {
		m_frames = new Texture2D[_frameCnt];
		for (int i=0; i<_frameCnt; i++) {
			m_frames[i] = Resources.Load("Textures/" + _prefix + i, typeof(Texture2D)) as Texture2D;
		}
		m_duration = _duration;
		m_playing = _playing;
		// The draw size starts as the first frame's size until SetDrawSize changes it.
		m_cx = m_frames[0].width;
		m_cy = m_frames[0].height;
	}

	public virtual void SetPos(float _x, float _y) {
		m_x = _x;
		m_y = _y;
	}

	public virtual void SetDrawSize(float _cx, float _cy) {
		m_cx = _cx;
		m_cy = _cy;
	}

	public virtual void Play() {
		Play(true);
	}

	public virtual void Play(bool _play) {
		m_playing = _play;
		m_time = 0;
	}

	public virtual void Update() {
		if (m_playing) {
			m_time = (m_time + Time.deltaTime) % m_duration;
		}
	}

	public virtual void OnGUI() {
		if (m_playing) {
			// Example: 4 frames over 1 second at time 0.6 give floor(2.4) = frame 2; the Min keeps
			// the index below the frame count.
			int frame = Mathf.Min(Mathf.FloorToInt(m_time / m_duration * m_frames.Length), m_frames.Length - 1);
			UIUtil.DrawTexAs4G(m_x, m_y, m_cx, m_cy, m_frames[frame]);
		}
	}
}
