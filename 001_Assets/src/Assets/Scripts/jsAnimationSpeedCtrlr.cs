/*
 * Sets the playback speed of the named clip on this object's Animation once, at Start.
 */
using UnityEngine;

[System.Serializable]
public class jsAnimationSpeedCtrlr : MonoBehaviour
{
	public float speed;
	public string animationName;

	public jsAnimationSpeedCtrlr() {
		speed = 1;
		animationName = string.Empty;
	}

	public virtual void Start ()
	{
		gameObject.GetComponent<Animation>()[animationName].speed = speed;
	}

	public virtual void Main ()
	{
	}
}
