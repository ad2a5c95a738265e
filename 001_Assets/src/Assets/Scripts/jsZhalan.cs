/*
 * On msgExplose, every child rigidbody becomes non-kinematic, is pushed outward from the root and
 * along the ray, and is spun about a horizontal axis. Update destroys the object three seconds
 * later.
 */
using UnityEngine;

[System.Serializable]
public class jsZhalan : MonoBehaviour {
	
	float m_fExploseTm;
	
	public void Awake() {
		useGUILayout = false;
	}
			
	public void Start () {
	}
	
	public void Update () {
		// Zero means no explosion has happened yet.
		if(0 == m_fExploseTm)
			return;
			
		if(Time.time - m_fExploseTm > 3)
			Destroy(gameObject);
	}
	
	public void msgExplose(Ray _ray) {
		m_fExploseTm = Time.time;
		
		Vector3 forceDir = Vector3.Cross(_ray.direction, Vector3.up);
		
		Rigidbody[] r = GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody rd in r) {
			rd.isKinematic = false;
			Vector3 v = rd.GetComponent<Collider>().bounds.center - transform.position;
			v += _ray.direction * 1.3f;
			rd.AddForce(v * Random.Range(150, 250));
			rd.AddTorque(forceDir * 500 * Random.Range(200, 300));
		}
		Util.PlaySound("sfxBrokenZhalan", false, 0.8f);
	}
}
