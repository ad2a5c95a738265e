/*
 * A score item that walks forward on a jsMoveMotor once the pfXOX object comes near, turns away
 * from non-terrain colliders, and hands off to physics once collided. FixedUpdate decides speed,
 * OnCollisionEnter changes direction, and msgCollided ends motor control; the base Update then
 * destroys it when its timer runs out.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class jsAnimal : jsScoreItem
{

	public float	speed;
	public float	aniRate;
	
	private jsMoveMotor	m_motor;
	private Transform	m_XOX;
	private Transform	me;
	
	private bool		m_bStartedLogic;
	private Animation	myAnimation;

	public jsAnimal() {
		speed = 2f;
		aniRate = 1f;
	}

	public override void Awake () {
		useGUILayout = false;
	}

	public override void Start ()
	{
		m_bStartedLogic = false;
		m_XOX = GameObject.Find("pfXOX").transform;
		me = transform;
		myAnimation = gameObject.GetComponent<Animation>();
		gameObject.GetComponent<Animation>()["idle"].speed = aniRate;
		
		m_motor = (jsMoveMotor)GetComponent(typeof(jsMoveMotor));
		m_motor.speed = 0;
		m_motor.moveDir = me.TransformDirection(Vector3.forward);
	}

	public override void Update ()
	{
		base.Update ();
	}

	public virtual void FixedUpdate ()
	{
		if(myAnimation)
			myAnimation.enabled = !GD.bPause;
		
		if(bCollided)
			return;
		
		// The speed set here uses the previous step's state, so a start or stop takes effect one
		// FixedUpdate later.
		m_motor.speed = GD.bPause || !m_bStartedLogic ? 0 : speed;
		if(GD.bPause) return;
				
		float tar = (me.position - m_XOX.position).sqrMagnitude;
		// These are squared distances: it starts inside 50 units and stops beyond 60, and the gap
		// keeps it from toggling near the edge.
		if(!m_bStartedLogic && tar < 2500 * 1){
			m_bStartedLogic = true;
		}
		else if(m_bStartedLogic && tar > 3600 * 1){
			m_bStartedLogic = false;
		}
	}
	
	public virtual void OnCollisionEnter(Collision col)
	{
		if(bCollided)
			return;
		
		foreach(ContactPoint cp in col.contacts){
			if(cp.otherCollider.CompareTag("terrain") == false){
				Vector3 reflectVec =  Vector3.Reflect(me.TransformDirection(Vector3.forward),cp.normal);
				reflectVec.y = 0;
				m_motor.moveDir = reflectVec;
				break;
			}
		}
	}

	public override void msgCollided ()
	{
		base.msgCollided ();
		m_motor.enabled = false;
		gameObject.GetComponent<Rigidbody>().freezeRotation = false;
		gameObject.GetComponent<Rigidbody>().useGravity = true;
	}
}
