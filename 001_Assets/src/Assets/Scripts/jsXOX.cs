/*
 * Drives the runner character and everything it touches. Start gathers animation states, effects
 * and lap-gated objects. Once msgStartRun sets the run flag, each unpaused Update runs rush,
 * steering, speed, movement, shadow and visibility in that order. Speed is chosen each frame from
 * an acceleration and a floor picked by state, then moved through the CharacterController with a
 * separate vertical velocity. Trigger and hit callbacks award money, time and score, push score
 * items, break zhalan objects and track wrong-way heading. They report to the race object given by
 * msgSetScnRace, so that message must arrive before any of these events.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class jsXOX : MonoBehaviour {

	/// <summary>
	/// Deceleration magnitudes that _updateSpeed negates when it picks the acceleration for the
	/// frame.
	/// </summary>
	float OBSTACLE_DECELARATION = 20;
	float ROTATION_DECELARATION = 3;
	float NORMAL_ACCELERATION = 17;
	float MAX_SPEED_DAMPING = 1.0f;
	
	/// <summary>
	/// ChangeSpeed picks RSH_SPEED while rushing and NRM_SPEED otherwise as the target max speed.
	/// The speed floor is the max speed times DELTA_SPEED_RATE.
	/// </summary>
	float RSH_SPEED = 18.0f;
	float NRM_SPEED = 12.5f;
	float DELTA_SPEED_RATE = 0.85f;
	
	float ROT_SPEED = 80;
						
	/// <summary>
	/// Indexed by jsScoreItem.itemType, so item types must be 0 to 2.
	/// </summary>
	string[] SCORE_PLAN_PREFAB = {"pfScorePlan1", "pfScorePlan5", "pfScorePlan10"};
	
	/// <summary>
	/// FORCE scales the push on struck objects; JUMP_FORCE is the launch velocity; GRAVITY is the
	/// velocity lost per second.
	/// </summary>
	float FORCE = 800;
	float JUMP_FORCE = 9.8f;
	float GRAVITY = 26;
	
	Rect LEFT_SCR_RECT = new Rect(0, 90, 400, 440);
	Rect RIGHT_SCR_RECT = new Rect(960-400, 90, 400, 440);
				
	Transform me;
	CharacterController m_ctrlr;
									
	GameObject m_scnRace;
	GameObject m_goFinalLine;
	ArrayList m_firCircles, m_zhalans, m_tmpArray;
	
	AnimationState m_aniIdle, m_aniRush, m_aniRun, m_aniRunR, m_aniRunL;
	ParticleSystem m_rushSmoke;
	Transform m_shadow;
	Animation myAni;
	AudioSource mySnd;
	
	[HideInInspector]
	public bool isWrongWay = false;
	[HideInInspector]
	public RushCharge m_rushCharge = null;
	
	MsgQueue m_msgQueue;
	OnOff m_OnOff;
	
	/// <summary>
	/// Target that m_fMaxSpeed eases toward in _updateSpeed.
	/// </summary>
	float m_fDstMaxSpeed = 12.5f;
	
	/// <summary>
	/// m_fMaxSpeed starts at zero and lerps up, so the run ramps from rest. m_fCurAccel and
	/// m_fMinSpeed are rewritten every frame.
	/// </summary>
	float m_fCurSpeed, m_fCurAccel, m_fMaxSpeed, m_fMinSpeed;
	/// <summary>
	/// Yaw of the last terrain root touched, used by the wrong-way test and FixDirection.
	/// </summary>
	float m_rightDir;
	/// <summary>
	/// Frame number of the last ordinary collision, read by IsCollided.
	/// </summary>
	int m_nCollidedLastFrame = 0;
	
	bool m_enalbeInput;
	
	Rotator m_rotator;
	float m_fVelocityY, m_fShaodwCX, m_fShaodwCY;
	bool m_bStartedRun, m_bRush, m_bJumping;
	
	/// <summary>
	/// A bonus streak keeps m_bonusType for the award and counts m_prevBonus down as matching items
	/// are hit.
	/// </summary>
	const int BONUS_MINUS1 = 1;
	const int BONUS_MINUS5 = 2;
	int m_prevBonus = 0;
	int m_bonusType = 0;
						
	[HideInInspector]
	public bool m_bLeftTap = false, m_bRightTap = false;
						
	/// <summary>
	/// Starts far in the past so that the first collision passes the two-second cooldown in
	/// OnCollideEntered.
	/// </summary>
	float m_fCollideEnteredTm = -200;	
		
	public void Awake() {
		useGUILayout = false;
	}
						
	public void Start() {
		
		// init universal data
		GD.InitStage();

		// init proper data
		m_fCurSpeed = 0;
		m_fCurAccel = 0;
	
		// The Animation component must hold these named clips for the layer assignments below to
		// work.
		m_aniIdle = GetComponent<Animation>()["idle"];
		m_aniRush = GetComponent<Animation>()["rush"];
		m_aniRun = GetComponent<Animation>()["run"];
		m_aniRunR = GetComponent<Animation>()["rotate_r"];
		m_aniRunL = GetComponent<Animation>()["rotate_l"];
		
		m_aniIdle.layer = 0;
		m_aniRush.layer = 0;
		m_aniRun.layer = 0;
		m_aniRunR.layer = 0;
		m_aniRunL.layer = 0;
		// Jump sits on layer 1, so CrossFade("jump") does not fade out the layer-0 run states.
		GetComponent<Animation>()["jump"].layer = 1;
		m_nCollidedLastFrame = 0;
		
		me = transform;
		m_ctrlr = (CharacterController)GetComponent(typeof(CharacterController));
		
		// Init member variables
		m_rotator = new Rotator();
		m_rotator.Init();
		// A downward start velocity keeps the controller pressed to the ground, so isGrounded and
		// CanInput become true.
		m_fVelocityY = -GRAVITY;
		m_bStartedRun = false;
		m_enalbeInput = false;
		
		// Init effects
		GameObject go = GameObject.Find("xoxRunSmoke");
		m_rushSmoke = (ParticleSystem) go.GetComponent(typeof(ParticleSystem));

		// Init others
		m_shadow = transform.FindChild("shadow");
		m_fShaodwCX = m_shadow.localScale.x;
		m_fShaodwCY = m_shadow.localScale.y;
		
		myAni = GetComponent<Animation>();
		mySnd = GetComponent<AudioSource>();

		ChangeSpeed(false);
	
		m_goFinalLine = GameObject.Find("pfFinalLine");
		if(m_goFinalLine)
			m_goFinalLine.SetActive(false);
		
		m_tmpArray = new ArrayList();
		// Each tagged object is hidden first. _activeObjs then re-enables those already allowed
		// for the current lap count and keeps the rest for later laps.
		m_firCircles = new ArrayList( GameObject.FindGameObjectsWithTag("fire_circle") );
		foreach(GameObject go2 in m_firCircles)
			go2.SetActive(false);
		_activeObjs(m_firCircles);
		
		m_zhalans = new ArrayList( GameObject.FindGameObjectsWithTag("zhalan") );
		foreach(GameObject go3 in m_zhalans)
			go3.SetActive(false);
		_activeObjs(m_zhalans);
		
		m_msgQueue = new MsgQueue();
		
		m_rushCharge = new RushCharge();
		
		m_OnOff = new OnOff();
		
		PreLoadDynResources();
	}
	
	/// <summary>
	/// Each effect prefab is instantiated and destroyed right away, so its assets are loaded before
	/// it is first used in play.
	/// </summary>
	public void PreLoadDynResources() {
		Destroy(Object.Instantiate ((GameObject) Resources.Load("Prefabs/Effect/pfZhuangJiTeXiao", typeof(GameObject))));
		Destroy(Object.Instantiate ((GameObject) Resources.Load("Prefabs/Effect/pfEffGold", typeof(GameObject))));
		Destroy(Object.Instantiate ((GameObject) Resources.Load("Prefabs/Effect/pfEffSilver", typeof(GameObject))));
		Destroy(Object.Instantiate ((GameObject) Resources.Load("Prefabs/Effect/pfScorePlan1", typeof(GameObject))));
		Destroy(Object.Instantiate ((GameObject) Resources.Load("Prefabs/Effect/pfScorePlan2", typeof(GameObject))));
		Destroy(Object.Instantiate ((GameObject) Resources.Load("Prefabs/Effect/pfScorePlan5", typeof(GameObject))));
		Destroy(Object.Instantiate ((GameObject) Resources.Load("Prefabs/Effect/pfScorePlan10", typeof(GameObject))));
		Destroy(Object.Instantiate ((GameObject) Resources.Load("Prefabs/Effect/pfBonus5", typeof(GameObject))));
		Destroy(Object.Instantiate ((GameObject) Resources.Load("Prefabs/Effect/pfBonus10", typeof(GameObject))));
	}
	
	/// <summary>
	/// Steering, jumping and lap counting need input enabled and the controller grounded.
	/// </summary>
	public bool CanInput() {
		return m_enalbeInput && m_ctrlr.isGrounded;
	}
			
	/// <summary>
	/// Counts only touches that began this frame and that jsUserGuide accepts. In tap mode it skips
	/// two lower side rectangles, it always skips a bottom-left rectangle, and the touch must lie
	/// in the band from y 80 to 640.
	/// </summary>
	public bool IsTapped() {
		for(int i = 0; i < MultiToucher.Count(); i++) {
			if(MultiToucher.GetState(i) != TouchPhase.Began)
				continue;
			Vector2 pos = MultiToucher.GetPos(i);
			if(!jsUserGuide.IsValidRect(pos))
				continue;
			if(GD.bTapMode)
				if(new Rect(0, 356, UIUtil.SafeXPos(0, 138), 168).Contains(pos) || new Rect(UIUtil.SafeXPos(960, -138), 356, UIUtil.SafeXPos(0, 138), 168).Contains(pos))
					continue;
			if(new Rect(0, 528, UIUtil.SafeXPos(0, 330), 220).Contains(pos))
				continue;
			if(new Rect(0, 80, 960, 560).Contains( pos ))
				return(true);
		}
		return(false);
	}
		
	public void Update () {
		myAni.enabled = !GD.bPause;
	
		// Checked before the pause test, so a guide tap is handled even while paused; Jump still
		// needs CanInput.
		if(jsUserGuide.IsGuiding() && IsTapped()) {
			jsUserGuide.Notify(GuideNotify.Jumped, string.Empty);
			Jump();
		}

		if(GD.bPause)
			return;
			
		// The message queue and touch state advance only while unpaused.
		m_msgQueue.Update();
		MultiToucher.Update();

		if(m_bStartedRun) {
			_updateRush();
			
			if(!isWrongWay && IsTapped()) 
				Jump();
											
			// Steering must run before speed, because _updateSpeed reads the rotator state set
			// here this frame.
			_updateDir();
			_updateSpeed();
			_updatePosition();
			_updateShadow();
			_updateVisibility();
		}

		// Runs even before the start, so the idle clip plays on the grid.
		_updateAni();
		
		m_OnOff.Update();
	}
						
	public void _updateRush() {
		m_rushCharge.Update();
		// When the charge is used up the rush ends and any blinking stops.
		if(m_rushCharge.IsConsumed()) {
			Rush(false);
			m_OnOff.Stop();
		}
		
		if(m_bRush) {
			// Below 0.3 charge the target drops to normal speed early, so max speed has begun
			// easing down before the rush ends.
			if(m_rushCharge.GetVal() < 0.3f)
				ChangeSpeed(false);
		}
	}
						
	public void _updateVisibility() {
		if(m_OnOff.IsStateChanged()) {
			// Emission alpha is 0.3 during the on phase of a blink and 1 otherwise. It is applied
			// only to enabled renderers tagged gear_mesh.
			float fEmitionFac = (m_OnOff.IsPlaying() && m_OnOff.IsOn()) ? 0.3f : 1;
			Transform[] mes = GetComponentsInChildren<Transform>();
			foreach(Transform m in mes)
				if(m.CompareTag("gear_mesh") && m.GetComponent<Renderer>().enabled)
					m.GetComponent<Renderer>().material.SetColor("_Emission", new Color(0.4f, 0.4f, 0.4f, fEmitionFac));
		}
	}

	public void _updateShadow() {
		// On landing it resets the accelerometer, restores the shadow and, unless input is
		// disabled, restarts the run smoke and sound.
		if(m_bJumping && m_ctrlr.isGrounded) {
			Accelerometer.Reset();
			m_shadow.gameObject.SetActive(true);
			m_bJumping = false;
			if(m_enalbeInput)
				ShowRunEffect(true);
		}
		
		// PingPong keeps fVar between 0.8 and 1.0. For example, run time at 0.3 of the clip length
		// gives 0.15, so the shadow is 0.95 of its base size.
		float fVar = 0.8f + Mathf.PingPong(0.5f * m_aniRun.time / m_aniRun.length, 0.2f);
		m_shadow.localScale = new Vector3(m_fShaodwCX * fVar, m_fShaodwCY * fVar, 1);
	}
	
	public void QueueInstatiate(string _prefab, Transform trans, object param1) {
		// Passes a creator holding the prefab name and the current pose to this object's
		// msgInstatiate through the queue, with 20f as its first argument.
		m_msgQueue.Add(new MsgElement(20f, gameObject, "msgInstatiate", new NPCInstantiator(_prefab, trans.position, trans.rotation, param1)));
	}

	public void ShowEffect(GameObject _go, string _effect, Vector3 _pos, bool _need_destroy_go) {		
		ShowEffect( _go, _effect, _pos, _need_destroy_go, 0);
	}
	
	public void ShowEffect(GameObject _go, string _effect, Vector3 _pos, bool _need_destroy_go, int _bonus) {
		// Spawns the effect with the runner's rotation and sends it the runner transform. If a
		// source object is given, its re-creation is queued with the bonus value and it can be
		// destroyed now.
		GameObject go = Object.Instantiate( (GameObject) Resources.Load("Prefabs/Effect/" + _effect, typeof(GameObject) ) , _pos, me.rotation) as GameObject;
		go.SendMessage("Play", me);
		if(_go != null) {
			QueueInstatiate(_go.name, _go.transform, _bonus);
			if(_need_destroy_go)
				Destroy(_go);
		}
	}
	
	public void ShowRunEffect(bool _enable) {
		if(_enable) {
			m_rushSmoke.Play();
			mySnd.Play();
		}
		else {
			m_rushSmoke.Stop();
			mySnd.Stop();
		}
	}
	
	public void OnTriggerEnter(Collider other) {
		// Pickups are ignored while heading the wrong way. Matching is by exact object name.
		if(isWrongWay)
			return;
			
		if(other.name == "pfTimerLine") {
			// The lap count is divided with integer division. At 7 laps this gives 22 - 3 = 19
			// seconds, or 29 with the magic timer; from 30 laps on the base stays at 7.
			m_scnRace.SendMessage("msgAddTime", 22 - Mathf.Min(30, GD.nCurrLaps)/2 + (GD.bMagicTimer ? 10 : 0));
			ShowEffect(other.gameObject, "pfClockIcon", other.transform.position + new Vector3(0, 1, 0.5f), true);
		}
		else if(other.name == "pfGold") {
			GD.nMoney += (GD.bMoneySucker ? 15 : 5);
			Util.PlaySound("sfxCount", false);
			ShowEffect(other.gameObject, "pfEffGold", other.transform.position + new Vector3(0, 1, 0.5f), true);
		}
		else if(other.name == "pfSilver") {
			GD.nMoney += (GD.bMoneySucker ? 3 : 1);
			Util.PlaySound("sfxCount", false);
			ShowEffect(other.gameObject, "pfEffSilver", other.transform.position + new Vector3(0, 1, 0.5f), true);
		}
		else if(other.name == "pfChilli") {
			DoChilli();
			QueueInstatiate(other.gameObject.name, other.transform, 0);
			Destroy(other.gameObject);
		}
		else if(other.name == "pfFireCircle_collider") {
			OnCollideEntered();
			m_rushCharge.Resist();
		}
		else if(other.name == "pfFinalLineDeactiver") {
			m_goFinalLine.SetActive(false);
		}
		else if(other.name == "pfFinalLineActiver") {
			m_goFinalLine.SetActive(true);
		}
		else if(other.name == "pfFinalLine" && CanInput()) {
			GD.nCurrLaps++;
			GD.nMoney += GD.nCurrLaps * (GD.bMoneySucker ? 3 : 1);
			Util.PlaySound("sfxClapping", false);
			Util.PlaySound("sfxCount", false);
			ShowEffect(null, "pfEffGold", other.transform.position + new Vector3(0, 4, 0.5f), false);
			_activeObjs(m_firCircles);
			_activeObjs(m_zhalans);
		}
	}
	
	public void OnControllerColliderHit(ControllerColliderHit hit) {
		GameObject go = hit.gameObject;
		if(go.CompareTag("score_item")) {
			jsScoreItem item = (jsScoreItem)go.GetComponent(typeof(jsScoreItem));
			// bCollided stops the same item from scoring twice.
			if(!item.bCollided && !isWrongWay) {
				go.SendMessage("msgCollided");
				// The push is the flat direction from runner to item, then lifted by setting y to
				// 0.3 and normalising again, about 17 degrees upward.
				Vector3 vecForce = go.transform.position - me.position;
				vecForce.y = 0;
				vecForce.Normalize();
				vecForce.y = 0.3f;
				vecForce.Normalize();
				
				Vector3 vecTorque = Vector3.Cross(vecForce, Vector3.up);

				// Scales from 1 at rest to 1.3 at RSH_SPEED; at 12.5 it is about 1.21.
				float fFac = 1 + 0.3f * m_fCurSpeed / RSH_SPEED;
				go.GetComponent<Rigidbody>().AddForce(vecForce * FORCE * fFac);
				go.GetComponent<Rigidbody>().AddTorque(vecTorque * 500 * fFac);
				
				jsScoreItem js = (jsScoreItem)go.GetComponent(typeof(jsScoreItem));
				m_scnRace.SendMessage("msgCatchScoreItem", js.itemType);
				
				ShowEffect(null, SCORE_PLAN_PREFAB[js.itemType], hit.point + new Vector3(0, 1, 0), false);
				// The item is passed in so that its re-creation is queued with its bonus. It is
				// not destroyed here.
				ShowEffect(go, "pfZhuangJiTeXiao", hit.point + new Vector3(0, 0.25f, 0), false, js.bonus);
			
				// bonus reward codes
				if(m_prevBonus == 0 && js.bonus < 0) {
					m_bonusType = Mathf.Abs(js.bonus)<4 ? BONUS_MINUS1 : BONUS_MINUS5;
					m_prevBonus = Mathf.Abs(js.bonus);
				} else if(m_prevBonus != 0 && js.bonus + 1 != m_prevBonus) {
					m_prevBonus = 0;
					m_bonusType = 0;
				} else if(js.bonus != 0 && m_prevBonus > 0) {
					m_prevBonus--;
				}
				if(m_prevBonus == 1 && js.bonus == 1) {
					// The award arrives later through the queue, with 0.4f as its first argument.
					m_msgQueue.Add(new MsgElement(0.4f, gameObject, "msgBonus", m_bonusType));
					m_prevBonus = 0;
					m_bonusType = 0;
				}
			}
		}
		else if(go.CompareTag("terrain")) {
			// DeltaAngle gives a signed difference from -180 to 180, so a yaw more than 120
			// degrees off the terrain heading in either direction counts as wrong way.
			m_rightDir = go.transform.root.rotation.eulerAngles.y;
			float fDeltaY = Mathf.DeltaAngle(m_rightDir, me.rotation.eulerAngles.y);
			isWrongWay = Mathf.Abs(fDeltaY) > 120;
		}
		else if(m_bRush && go.CompareTag("zhalan")) {
			// The collider is removed first, so the same zhalan cannot be hit again while its
			// pieces scatter.
			Destroy(go.GetComponent<Collider>());
			float force = FORCE * (1+0.3f*m_fCurSpeed/RSH_SPEED);
			
			go.SendMessage("msgExplose", new Ray(me.position, me.TransformDirection (Vector3.forward) * force));

			QueueInstatiate(go.name, go.transform, 0);
		}
		else {
			// The blink and notification fire only if there was no hit on the previous frame, no
			// rush and no bsp tag. Recording the frame makes IsCollided true next frame, which
			// brakes the speed.
			if(!IsCollided() && !m_bRush && !go.CompareTag("bsp"))
				OnCollideEntered();
			m_nCollidedLastFrame = Time.frameCount;
			m_rushCharge.Resist();
		}
	}
						
	public void DoChilli() {
		// Fills the charge and starts it draining. Rush takes effect only while input is enabled.
		m_rushCharge.MakeFull();
		m_rushCharge.Consume();
		Rush(true);
	}
	
	public bool IsCollided()  {
		// True only on the frame right after a hit, so constant contact must renew it every frame.
		return (Time.frameCount - 1 == m_nCollidedLastFrame);
	}
		
	public void OnCollideEntered() {
		// Two-second cooldown between collision reactions.
		if(Time.time - m_fCollideEnteredTm > 2.0f) {
			m_fCollideEnteredTm = Time.time;
			m_OnOff.Play(0.15f, 2);
			m_scnRace.SendMessage("msgCollidEntered");
			jsUserGuide.Notify(GuideNotify.Collided, string.Empty);
		}
	}
			
	public void SetAccelAndMinSpeed(float _accel, float _minSpeed) {
		m_fCurAccel = _accel;
		m_fMinSpeed = _minSpeed;
	}

	public void _updateDir() {
		Vector3 rawVal = Accelerometer.GetVal();
		
		// Tilt beyond ±0.0005, the button or a tap each steer. Left and right are handled
		// separately and both can be down at once.
		if(CanInput() && (Input.GetButton("Left") || rawVal.y > 0.0005f || m_bLeftTap)) 
			m_rotator.Down(true);
		else m_rotator.Up(true);
		if(CanInput() && (Input.GetButton("Right") || rawVal.y < -0.0005f || m_bRightTap)) 
			m_rotator.Down(false);
		else m_rotator.Up(false);
		
		m_rotator.Update();
		// The rotator's delta angle scales ROT_SPEED, in degrees per second.
		me.Rotate(0, Time.deltaTime*ROT_SPEED*m_rotator.GetDeltaAngle(), 0);
	}
	
	public void _updateSpeed() {
		// At deltaTime 0.02 the max closes 2% of its gap to the target each frame, so a change
		// between 12.5 and 18 is gradual.
		m_fMaxSpeed = Mathf.Lerp(m_fMaxSpeed, m_fDstMaxSpeed, MAX_SPEED_DAMPING * Time.deltaTime);
		
		// Cases are checked in order. After a collision the floor is max × 0.85 × 0.85, about 0.72
		// of max. While tilt-steering, the floor moves from max down to 0.85 of max as the delta
		// angle goes to 1.
		if(!m_bStartedRun) SetAccelAndMinSpeed(0, 0);
		else if(!m_enalbeInput) SetAccelAndMinSpeed(-OBSTACLE_DECELARATION / 2, 0);
		else if(IsCollided()) SetAccelAndMinSpeed(-OBSTACLE_DECELARATION, m_fMaxSpeed * DELTA_SPEED_RATE *0.85f);
		else if(m_rotator.IsRotating()) {
			if(GD.bTapMode)
				SetAccelAndMinSpeed(-ROTATION_DECELARATION, m_fMaxSpeed * DELTA_SPEED_RATE);
			else
				SetAccelAndMinSpeed(-ROTATION_DECELARATION, m_fMaxSpeed * Mathf.Lerp(1, DELTA_SPEED_RATE, m_rotator.GetDeltaAngle()));
				
		}
		else SetAccelAndMinSpeed(NORMAL_ACCELERATION, m_fMaxSpeed * DELTA_SPEED_RATE);
		
		// The clamp holds braking at the floor. If max falls below the current speed, the speed
		// drops to max at once.
		m_fCurSpeed = Mathf.Clamp(m_fCurSpeed + m_fCurAccel * Time.deltaTime, m_fMinSpeed, m_fMaxSpeed);
	}
	
	public void _updatePosition() {
		// Vertical velocity is reset only by Jump, so on the ground it settles at the -30 cap and
		// keeps the controller pressed down.
		m_fVelocityY = Mathf.Max(-30, m_fVelocityY - GRAVITY * Time.deltaTime);
		// The forward speed is scaled by the gear rate, the vertical velocity is added, and the
		// sum times deltaTime gives this frame's displacement.
		Vector3 dir = me.rotation*Vector3.forward*m_fCurSpeed*GD.gear.GetSpeedRate();
		dir.y += m_fVelocityY;
		dir *= Time.deltaTime;
		m_ctrlr.Move(dir);
}
							
	public void _updateAni() {
		if(m_fCurSpeed < 2)
			myAni.CrossFade("idle", 0.5f);
		else {
			// Run playback speed is 1.5 at rest and 3.5 at RSH_SPEED. fac is 0 at NRM_SPEED and
			// 0.3 at RSH_SPEED, so at 15.25 fac is 0.15, giving rush weight 0.15 and run weight
			// 0.85.
			float nSpeed = 1.5f + 2 * m_fCurSpeed / RSH_SPEED;
			float fac = 0.3f * (m_fCurSpeed - NRM_SPEED)/(RSH_SPEED - NRM_SPEED);

			mySnd.pitch = 0.5f + 0.75f * m_fCurSpeed / RSH_SPEED;
			mySnd.volume = 0.7f * m_fCurSpeed / RSH_SPEED;
			m_aniRun.speed = nSpeed;
			
			m_aniIdle.enabled = false;
			m_aniRun.enabled = true;
			m_aniRush.enabled = true;
			// Lining up the clip times with the run clip keeps the blended poses in step.
			m_aniRunR.time = m_aniRun.time;
			m_aniRunL.time = m_aniRun.time;
			m_aniRush.time = m_aniRun.time;
		
			if(!m_rotator.IsRotating()) {
				m_aniRunR.enabled = false;
				m_aniRunL.enabled = false;
				m_aniRush.weight = fac;
				m_aniRun.weight = Mathf.Max(0.1f, 1-fac);
			} else {
				m_aniRunL.enabled = m_rotator.IsLeft();
				m_aniRunR.enabled = !m_rotator.IsLeft();
			
					m_aniRunL.weight = m_rotator.GetFade();
					m_aniRunR.weight = m_rotator.GetFade();
					m_aniRun.weight = (1-m_rotator.GetFade())*(1-fac);
					m_aniRush.weight = Mathf.Max(0.1f, (1-m_rotator.GetFade())*fac);
			}
			
			// Sample applies the weights and times set above right away.
			myAni.Sample();
		}
	}
	
	/// <summary>
	/// Turns on objects whose jsLapActivator.laps is at most the current lap count, so each object
	/// needs that component. It keeps only the rest in the list, so activated objects are never
	/// checked again.
	/// </summary>
	public void _activeObjs(ArrayList _objs) {
		if(_objs.Count == 0)
			return;

		for(int i = 0; i < _objs.Count; i++) {
			GameObject go = _objs[i] as GameObject;
			jsLapActivator la = (jsLapActivator)go.GetComponent(typeof(jsLapActivator));
			if(la.laps <= GD.nCurrLaps)
				go.SetActive(true);
			else
				m_tmpArray.Add(go);
		}
		
		_objs.Clear();
		if(m_tmpArray.Count > 0) {
			_objs.AddRange(m_tmpArray);
			m_tmpArray.Clear();
		}
	}
		
	public void Jump() {
		// Sets the launch velocity and hides the shadow and run effects; _updateShadow restores
		// them on landing.
		if(CanInput()) {
			myAni.CrossFade("jump");
			m_fVelocityY = JUMP_FORCE;
			Util.PlaySound("sfxJump", false, 0.5f);
			m_bJumping = true;
			ShowRunEffect(false);
			m_shadow.gameObject.SetActive(false);
		}
	}
							
	public void FixDirection() {
		// Snaps the yaw back to the last terrain heading, keeps pitch and roll, and plays a short
		// blink.
		Quaternion rot = me.rotation;
		Vector3 angles = rot.eulerAngles;
		angles.y = m_rightDir;
		rot.eulerAngles = angles;
		me.rotation = rot;
		m_OnOff.Play(0.1f, 1);
	}
	
	public void Rush(bool _needRush) {
		// Ignored once input is disabled; ChangeSpeed only changes the target max speed.
		if(m_enalbeInput) {
			m_bRush = _needRush; 

			ChangeSpeed(m_bRush);
			m_scnRace.SendMessage("msgShowRushEff", m_bRush);
		
			if(m_bRush)
				Util.PlaySound("sfxEatChilli", false);
		}
	}
	
	public void msgSetScnRace(GameObject _scnRace) {
		m_scnRace = _scnRace;
	}
	
	public void ChangeSpeed(bool _needRush) {
		if(_needRush)
			m_fDstMaxSpeed = RSH_SPEED;
		else
			m_fDstMaxSpeed = NRM_SPEED;
	}

	public void msgStartRun() {
		// Starting the run enables the per-frame steering, speed and movement chain in Update.
		Accelerometer.Reset();
		m_bStartedRun = true;
		m_enalbeInput = true;
		ShowRunEffect(true);
	}

	public void msgPause() {
		myAni.enabled = !GD.bPause;
		
		if(GD.bPause || !m_enalbeInput)
			ShowRunEffect(false);
		else
			ShowRunEffect(true);
	}
	
	public void msgInstatiate(NPCInstantiator creator) {
		creator.Create();
	}
	
	public void msgFinish() {
		// With input disabled, _updateSpeed slows the runner at half the obstacle rate down to
		// zero, and CanInput blocks laps, jumps and steering.
		m_enalbeInput = false;
		ShowRunEffect(false);
	}
	
	public void msgBonus(int bonus_type) {
		// BONUS_MINUS1 gives pfBonus5 and 5 points; any other type gives pfBonus10 and 10 points.
		string strBonus = bonus_type == BONUS_MINUS1 ? "pfBonus5" : "pfBonus10";
		GD.nCurrScore += (bonus_type == BONUS_MINUS1 ? 5 : 10);
				
		GameObject go = Object.Instantiate( (GameObject) Resources.Load("Prefabs/Effect/" + strBonus, typeof(GameObject) ) , me.position + new Vector3(0, 2.5f, 0), me.rotation) as GameObject;
		go.SendMessage("Play", me);
		
		Util.PlaySound("sfxBonus", false);
	}
}
