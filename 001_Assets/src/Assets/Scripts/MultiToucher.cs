/*
 * Copies this frame's touches at most once per frame, keyed on the frame count, so several callers
 * may call Update; Count, GetState and GetPos read that copy, with GetPos converted by
 * Toucher.ToScreen.
 */
using UnityEngine;

/// <summary>
/// MultiToucher:	this frame's touches, in 960x640 units with the origin top-left
/// </summary>
[System.Serializable]
public class MultiToucher {
	private static Touch[] ms_touches = new Touch[0];
	private static int ms_frameCnt = -1;

	public static void Update() {
		if (ms_frameCnt == Time.frameCount) {
			return;
		}
		ms_frameCnt = Time.frameCount;

		ms_touches = new Touch[Input.touchCount];
		for (int i=0; i<ms_touches.Length; i++) {
			ms_touches[i] = Input.GetTouch(i);
		}
	}

	public static int Count() {
		return ms_touches.Length;
	}

	public static Vector2 GetPos(int _idx) {
		return Toucher.ToScreen(ms_touches[_idx].position);
	}

	public static TouchPhase GetState(int _idx) {
		return ms_touches[_idx].phase;
	}
}
