using UnityEngine;

/// <summary>
/// Accelerometer:	the tilt, less the one taken as zero at the last Reset
/// </summary>
[System.Serializable]
public class Accelerometer {
	private static Vector3 ms_zero = Vector3.zero;

	public static void Reset() {
		ms_zero = Input.acceleration;
	}

	public static Vector3 GetVal() {
		return Input.acceleration - ms_zero;
	}
}
