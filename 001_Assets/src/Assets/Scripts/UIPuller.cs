/*
 * Scrolls a row or column of equal items: Init sets the item size and the furthest position,
 * Update follows a drag that began inside the rect and, once it ends, moves the position to the
 * nearest item boundary at a fixed speed, and GetCamConerPos gives that position to draw from.
 */
using UnityEngine;

/// <summary>
/// UIPuller:	drag-to-scroll list of items, settling on an item boundary when released
/// </summary>
[System.Serializable]
public class UIPuller {
	[System.NonSerialized] public static float SETTLE_SPEED = 6.0f;	// items per second

	private Rect m_rect;
	private bool m_vertical;
	private float m_itemSize;
	private float m_maxPos;
	private float m_pos;
	private float m_dstPos;
	private bool m_dragging;
	private bool m_enabled = true;

	public virtual void Init(Rect _rect, int _cntInPage, int _cnt, int _sel) {
		Init(_rect, _cntInPage, _cnt, _sel, false);
	}

	public virtual void Init(Rect _rect, int _cntInPage, int _cnt, int _sel, bool _vertical) {
		m_rect = _rect;
		m_vertical = _vertical;
		// Example: width 800 with 4 items a page gives 200 per item; 10 items then allow positions
		// up to (10 - 4) * 200 = 1200.
		m_itemSize = (_vertical ? _rect.height : _rect.width) / _cntInPage;
		m_maxPos = Mathf.Max(0, (_cnt - _cntInPage) * m_itemSize);
		m_pos = Mathf.Clamp(Mathf.Max(0, _sel) * m_itemSize, 0, m_maxPos);
		m_dstPos = m_pos;
		m_dragging = false;
	}

	public virtual void Update() {
		if (m_enabled && Toucher.IsTouched() && m_rect.Contains(Toucher.GetPos())) {
			m_dragging = true;
		}

		if (m_dragging) {
			Vector2 delta = Toucher.GetDelta();
			m_pos = Mathf.Clamp(m_pos - (m_vertical ? delta.y : delta.x), 0, m_maxPos);
			if (!m_enabled || Input.touchCount == 0 || Toucher.IsUntouched()) {
				m_dragging = false;
				m_dstPos = Mathf.RoundToInt(m_pos / m_itemSize) * m_itemSize;
			}
			return;
		}

		// At 6 items a second and 200 per item, a 1/30 s frame moves 40, snapping to the target
		// once within that.
		float step = SETTLE_SPEED * m_itemSize * Time.deltaTime;
		if (Mathf.Abs(m_dstPos - m_pos) <= step) {
			m_pos = m_dstPos;
		} else {
			m_pos += (m_dstPos > m_pos) ? step : -step;
		}
	}

	public virtual float GetCamConerPos() {
		return m_pos;
	}

	public virtual bool IsMoving() {
		return m_dragging || m_pos != m_dstPos;
	}

	public virtual void Enable(bool _enable) {
		m_enabled = _enable;
	}
}
