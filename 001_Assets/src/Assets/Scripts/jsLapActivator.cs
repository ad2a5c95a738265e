/*
 * A component that holds only a laps count set in the inspector.
 */
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class jsLapActivator : MonoBehaviour
{
	public int laps;

	public jsLapActivator() {
	}

	public virtual void Main ()
	{
	}
}
