/*
 * Reads only the first touch; ToScreen turns Unity's pixel position, origin bottom-left, into the
 * game's units with y flipped, dividing by UIUtil's rates, and MultiToucher reuses it.
 */
using UnityEngine;

/// <summary>
/// Toucher:	one touch, in 960x640 units with the origin top-left
/// </summary>
[System.Serializable]
public class Toucher {
	public static bool IsTouched() {
		return Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began;
	}

	public static bool IsUntouched() {
		return Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled);
	}

	public static Vector2 GetPos() {
		return (Input.touchCount > 0) ? ToScreen(Input.GetTouch(0).position) : Vector2.zero;
	}

	public static Vector2 GetDelta() {
		if (Input.touchCount == 0) {
			return Vector2.zero;
		}
		Vector2 delta = Input.GetTouch(0).deltaPosition;
		// y is negated to match the flipped axis of ToScreen.
		return new Vector2(delta.x / UIUtil.SCR_X_RATE, -delta.y / UIUtil.SCR_Y_RATE);
	}

	public static Vector2 ToScreen(Vector2 _pos) {
		return new Vector2(_pos.x / UIUtil.SCR_X_RATE, (Screen.height - _pos.y) / UIUtil.SCR_Y_RATE);
	}
}
