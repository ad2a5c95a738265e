/*
 * Moves its object each physics step along moveDir, scaled by speed and the frame time.
 */
using UnityEngine;

[System.Serializable]
public class jsMoveMotor : MonoBehaviour {
	public float speed;
	public Vector3 moveDir;

	public virtual void FixedUpdate() {
		transform.position = transform.position + moveDir * speed * Time.deltaTime;
	}
}
