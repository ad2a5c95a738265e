/*
 * Runs one race level as a three-state machine: PREPARE waits for the start countdown, RUN counts
 * down the clock and watches lives, and END fades the music and loads the result scene after 5
 * seconds. Start must run first; it finds the player object, sets lives and time from the static
 * GD settings and hands this scene's GameObject to the player. Update advances timers, purchase
 * polling and state, and stops early while GD.bPause is set; OnGUI draws either the pause menu or
 * the HUD, item buttons, tap zones and buy dialog. The player object reports hits, pickups, time
 * bonuses and the finish through the msg* methods, and this class sends back start, pause, finish
 * and vibrate messages.
 */
using UnityEngine;

[System.Serializable]
public class jsScnRace : Scene {

	//-----------------------------------------------------------------------------
	// Member

	[System.Serializable]
	public enum LvlState {
		/// <summary>
		/// Countdown phase; Update leaves it when m_startCounter reaches zero.
		/// </summary>
		PREPARE,
		/// <summary>
		/// Clock and lives are checked every unpaused frame; it ends through msgEnterFinalLine.
		/// </summary>
		RUN,
		/// <summary>
		/// The banner shows 2.5 s after entering END and the result scene loads after 5 s.
		/// </summary>
		END
	};

	[System.Serializable]
	public enum EndType {
		/// <summary>
		/// Initial value, and the one end type for which ShowGameUIs draws no banner.
		/// </summary>
		Success,
		/// <summary>
		/// Chosen by Update when m_nLife is zero or less.
		/// </summary>
		YouLost,
		/// <summary>
		/// Chosen by Update when m_fLeftTime runs out.
		/// </summary>
		TimeEnd
	};

	[System.Serializable]
	public enum BuyItemType {
		/// <summary>
		/// No buy dialog is open and no item is queued.
		/// </summary>
		None,
		Food,
		Chilli,
		Sandglass
	};

	/// <summary>
	/// Start adds 10 when GD.bMagicTimer is set, but this value only reaches m_fLeftTime when
	/// GD.bUserGuided is true; otherwise a flat 25 is used.
	/// </summary>
	private float levelTime = 25f;
	/// <summary>
	/// At or below this many seconds the time digits blink, and below it the looping warning sound
	/// starts.
	/// </summary>
	private int WARNING_TIME = 10;

	/// <summary>
	/// Seconds left in the run; it is clamped at 0 on time out and msgAddTime caps it at 60.
	/// </summary>
	private float m_fLeftTime;

	/// <summary>
	/// m_txImgset1 is a language-specific atlas, and most HUD draws take a source Rect from it.
	/// </summary>
	private Texture2D m_txImgset1, m_txNumbers;

	/// <summary>
	/// Time.time at the last ChangeState; END measures its 2.5 s banner delay and its 5 s scene
	/// change from here.
	/// </summary>
	private float m_fStateChangedTm;
	/// <summary>
	/// Frame animation that msgShowRushEff toggles and msgEnterFinalLine stops.
	/// </summary>
	private TxAnimator m_aniTxRush;
	private LvlState m_state;
	private EndType m_endType = EndType.Success;
	/// <summary>
	/// One counter serves both the opening countdown and the 0.5 s resume countdowns; reaching 0
	/// either starts the run or ends a resume.
	/// </summary>
	private StartCounter m_startCounter;
	/// <summary>
	/// While this is not None, OnGUI draws the buy dialog over the HUD instead of the pause menu,
	/// and game input stays disabled.
	/// </summary>
	private BuyItemType m_buyItemDlg = BuyItemType.None;
	/// <summary>
	/// Item queued by the dialog's Back button, to be used when the resume countdown ends.
	/// </summary>
	private BuyItemType m_waitingItem = BuyItemType.None;
	private int m_nTotalLife = 5;		//default life count, not counting items.
	/// <summary>
	/// Current lives: the hit handler lowers it (floored at 0) and food raises it with no cap, so
	/// it can exceed m_nTotalLife.
	/// </summary>
	private int m_nLife= 5;
	/// <summary>
	/// Player object found by name in Start; it exposes the tap flags, wrong-way state and rush
	/// charge that the HUD reads and writes.
	/// </summary>
	private jsXOX m_xox;

	//-----------------------------------------------------------------------------
	// SFXs

	private AudioSource m_bgm;
	/// <summary>
	/// Looping warning sound; non-null means it is playing. It is destroyed on time out, in END and
	/// when time is added.
	/// </summary>
	private GameObject m_sndTimeWarning;

	//-----------------------------------------------------------------------------
	// time related members

	private float m_btnFoodTm = 2.0f;
	private float m_btnChilliTm = 2.0f;
	private float m_btnSandglassTm = 2.0f;
	/// <summary>
	/// Which speech bubble, 0 to 5, ShowGameUIs draws during PREPARE.
	/// </summary>
	private int m_talkIdx;
	/// <summary>
	/// Lets the go voice play only once per load.
	/// </summary>
	private bool m_talkStarted;
	/// <summary>
	/// True while a resume countdown runs; Update unpauses when the counter hits 0.
	/// </summary>
	private bool m_resumeCounting;
	/// <summary>
	/// Time of the last hit; the -200 start keeps the 2 s hit overlay off at load.
	/// </summary>
	private float m_fCollideEnteredTm = -200;

	/// <summary>
	/// True from pressing Buy until the store reports success or the failure message times out; it
	/// disables the dialog and pause buttons.
	/// </summary>
	private bool m_bWaitingBuyItem;
	/// <summary>
	/// m_fWaitLifeAlertTm is the delay before the alert; m_fLifeAlertTm is how long the alert has
	/// left to show.
	/// </summary>
	private float m_fLifeAlertTm, m_fWaitLifeAlertTm;	//life blinking effect.
	/// <summary>
	/// Seconds left for the connection-failed message; reaching 0 ends the purchase wait.
	/// </summary>
	private float m_fBuyFaildMsgTm;

	/// <summary>
	/// Keeps references to the button textures loaded in Start for the life of the scene.
	/// </summary>
	private UnityScript.Lang.Array m_cacheObjs;

	//-----------------------------------------------------------------------------
	// scene

	public override void Awake(){
		// Turns off Unity's GUILayout pass for this component's OnGUI; the draws here pass
		// explicit coordinates.
		useGUILayout = false;
	}

	public override void Start () {
		System.GC.Collect();

		base.Start();

		GD.InitStage();

		this.m_state = LvlState.PREPARE;
		this.m_aniTxRush =  new TxAnimator( "UI/aniJiaSu_", 4, 0.50f, false );
		this.m_aniTxRush.SetPos(0, 0);
		this.m_aniTxRush.SetDrawSize(UIUtil.SCR_CX, UIUtil.SCR_CY);

		// Only raises levelTime, which is used just for guided players further down.
		if(GD.bMagicTimer) levelTime += 10;

		this.m_startCounter = new StartCounter();
		this.m_txImgset1 = Resources.Load("Textures/UI/"+GD.Lang()+"is01", typeof(Texture2D)) as Texture2D;
		this.m_txNumbers = Resources.Load("Textures/UI/isNumbers", typeof(Texture2D)) as Texture2D;

		GD.bPause = false;

		//---
		// set sfx
		m_bgm = GameObject.Find("Main Camera").GetComponent<AudioSource>();
		m_bgm.ignoreListenerVolume = true;

		// Start needs an object named pfXOX with a jsXOX component.
		this.m_xox = GameObject.Find("pfXOX").GetComponent(typeof(jsXOX)) as jsXOX;
		GD.gear.Apply(this.m_xox.gameObject);
		// Hands this scene's GameObject to the player object through msgSetScnRace.
		this.m_xox.gameObject.SendMessage("msgSetScnRace", this.gameObject);

		//--- init stat for user guide
		jsUserGuide.Init(this.GetComponent(typeof(jsScnRace)) as jsScnRace);
		// The play count only grows once the guide is done, and DecideTalkIdx reads it right
		// after.
		if(GD.bUserGuided) GD.nPlayCnt++;

		DecideTalkIdx();
		// Guided players get levelTime (25, or 35 with the magic timer); everyone else gets 25.
		this.m_fLeftTime = GD.bUserGuided ? this.levelTime : 25f;

		// Cap and current lives are both raised to 9, so the life bar starts full.
		if(GD.bMacrobian){
			m_nTotalLife = 9;
			m_nLife = 9;
		}

		//asset start
		this.m_cacheObjs = new UnityScript.Lang.Array ();
		this.m_cacheObjs.Add( Resources.Load("Textures/UI/btnPause", typeof(Texture2D)) );
		this.m_cacheObjs.Add( Resources.Load("Textures/UI/btnPauseD", typeof(Texture2D)) );

		this.m_cacheObjs.Add( Resources.Load("Textures/UI/btnFood", typeof(Texture2D)) );
		this.m_cacheObjs.Add( Resources.Load("Textures/UI/btnFoodD", typeof(Texture2D)) );

		this.m_cacheObjs.Add( Resources.Load("Textures/UI/btnChilli", typeof(Texture2D)) );
		this.m_cacheObjs.Add( Resources.Load("Textures/UI/btnChilliD", typeof(Texture2D)) );

		this.m_cacheObjs.Add( Resources.Load("Textures/UI/btnLeftD", typeof(Texture2D)) );
		this.m_cacheObjs.Add( Resources.Load("Textures/UI/btnLeft", typeof(Texture2D)) );

		this.m_cacheObjs.Add( Resources.Load("Textures/UI/btnRightD", typeof(Texture2D)) );
		this.m_cacheObjs.Add( Resources.Load("Textures/UI/btnRight", typeof(Texture2D)) );

		this.m_cacheObjs.Add( Resources.Load("Textures/UI/" + GD.Lang() + "btnWrongWay", typeof(Texture2D)) );
		this.m_cacheObjs.Add( Resources.Load("Textures/UI/" + GD.Lang() + "btnWrongWayD", typeof(Texture2D)) );
		//asset end
	}

	/// <summary>
	/// ridx is 0 to 9. The first five plays alternate 1,0,1,0,1 (count 2 gives 3%2 = 1); after that
	/// ridx 7 picks 0 or 1, ridx 0–3 picks the best-score bubble 5, and the rest pick 2/3 above
	/// speed rate 108 or 3/4 otherwise, with ridx 8–9 taking the higher index.
	/// </summary>
	public virtual void DecideTalkIdx (){
		int ridx = (Mathf.FloorToInt(Random.Range(0.0f, 9.9f)));
		if(GD.nPlayCnt < 5){
			m_talkIdx = (GD.nPlayCnt+1)%2;
		}else if(ridx == 7){
			m_talkIdx = Mathf.FloorToInt( Random.Range(0,2) ) % 2;
		}else if(ridx < 4){
			m_talkIdx = 5;
		}else{
			if(GD.gear.GetSpeedRate() > 108){
				m_talkIdx = (ridx >= 7) ? 3 : 2;
			}else{
				m_talkIdx = (ridx >= 7) ? 4 : 3;
			}
		}
	}

	/// <summary>
	/// Unity calls this both when the app is suspended and when it returns, and each call pauses,
	/// so returning lands on the pause menu; skipped while the guide runs.
	/// </summary>
	public virtual void OnApplicationPause(bool _pause) {
		if(this.m_xox && !jsUserGuide.IsGuiding()){
			m_resumeCounting = false;
			this.Pause ( true );
		}
	}

	public override void Update() {

		// Back key goes straight to the station scene without GD.UpdateRecords, unlike the pause
		// menu's Back button.
		if(Input.GetKeyDown(KeyCode.Escape))
			Application.LoadLevel("scnStation");

		base.Update();
		MultiToucher.Update();
		jsUserGuide.Update();

		this.m_startCounter.Update();

		// Forces a garbage collection every 40 frames.
		if((Time.frameCount % 40) == 0){
			System.GC.Collect();
		}

		//---
		if(this.m_resumeCounting && this.m_startCounter.GetCount() == 0){
			// Resume countdown finished: unpause first, then apply any item the dialog queued;
			// each use method does nothing when its count is below 1, such as after a failed
			// purchase.
			this.m_resumeCounting = false;
			this.Pause ( false );

			switch(m_waitingItem){
			case BuyItemType.Food:
				useFoodItem();
				m_waitingItem = BuyItemType.None;
				break;
			case BuyItemType.Chilli:
				useChilliItem();
				m_waitingItem = BuyItemType.None;
				break;
			case BuyItemType.Sandglass:
				useSandglassItem();
				m_waitingItem = BuyItemType.None;
				break;
			default:
				break;
			}
		}

		//---
		if(this.m_fBuyFaildMsgTm > 0){
			// Counts the failure message down; at 0 the wait ends and the buttons come back.
			this.m_fBuyFaildMsgTm = Mathf.Max(0,this.m_fBuyFaildMsgTm -Time.deltaTime);
			if(!(this.m_fBuyFaildMsgTm > 0f)){
				this.m_bWaitingBuyItem = false;
			}
		}

		if(this.m_bWaitingBuyItem){
			// Polled every frame while waiting. Success adds the bundle (3 food, 6 chilli, 2
			// sandglass) and saves; failure or an IAP timeout starts the 1.5 s failure message.
			if( jsScnStore.GetBuyItemSetState() == 1/*success*/){
				this.m_bWaitingBuyItem = false;

				switch(m_buyItemDlg){
				case BuyItemType.Food:
					GD.nFoods += 3;
					break;
				case BuyItemType.Chilli:
					GD.nChillis += 6;
					break;
				case BuyItemType.Sandglass:
					GD.nSandgls += 2;
					break;
				default:
					break;
				}
				Util.PlaySound("sfxCount", false);
				GD.Save();

				// Clears any failure message so it cannot end a later wait early.
				this.m_fBuyFaildMsgTm = 0f;
			}else if(
				jsScnStore.GetBuyItemSetState() == -1/*failed*/ ||
				IAPHelper.IsTimeOut()
			){

				// Set only when not already counting, so repeated failure reports don't extend the
				// message.
				if(!(m_fBuyFaildMsgTm > 0f)){
					this.m_fBuyFaildMsgTm = 1.5f;
				}

			}
		}


		//--- 여기서부턴 이제 게임 진 그런거..
		if( GD.bPause ) return;

		//life blinking effect
		if(this.m_fWaitLifeAlertTm > 0){
			// Everything from here is frozen while paused, the alert timers included; when the
			// delay runs out the 3.5 s alert starts with its sound.
			this.m_fWaitLifeAlertTm -= Time.deltaTime;
			if(m_fWaitLifeAlertTm < 0){
				m_fWaitLifeAlertTm = 0;
				ShowLifeAlert(true);
			}
		}
		// When the alert's time runs out, ShowLifeAlert(false) stops it.
		if(this.m_fLifeAlertTm > 0){
			this.m_fLifeAlertTm -= Time.deltaTime;
			if(m_fLifeAlertTm < 0){
				m_fLifeAlertTm = 0;
				ShowLifeAlert(false);
			}
		}
		//--- end

		if( m_state == LvlState.PREPARE ) {

			// Opening countdown done: the run begins.
			if( m_startCounter.GetCount() == 0 ) {

				// === 여기서 게임이 시작됨.
				m_btnChilliTm = m_btnFoodTm = m_btnSandglassTm = -20;
				// ChangeState stamps the time, and the item times were just pushed to -20 so no
				// cooldown mask shows.
				ChangeState(LvlState.RUN);
				this.m_xox.gameObject.SendMessage("msgStartRun");

				// Music starts here only if enabled; Pause handles later resumes.
				if( GameSetting.bMusicOn ) m_bgm.Play();
				jsUserGuide.Notify(GuideNotify.Dir, string.Empty);
			}
		}else if( m_state == LvlState.RUN ) {

			//
			m_aniTxRush.Update();

			//
			m_fLeftTime -= Time.deltaTime;

			// Time out: clamp to 0, stop the warning and end with TimeEnd. If lives are also 0 in
			// that frame, the check below calls again and the end type becomes YouLost.
			if( m_fLeftTime < 0 ) {

				m_fLeftTime = 0;

				if(m_sndTimeWarning != null ) {
					Destroy(m_sndTimeWarning);
					m_sndTimeWarning = null;
				}

				msgEnterFinalLine(EndType.TimeEnd);

			}else if( m_fLeftTime < WARNING_TIME && m_sndTimeWarning == null ) {
				// 남은 시간 경고~~~~
				m_sndTimeWarning = Util.PlaySound("sfxTimeWarning", true);
			}

			if(m_nLife <= 0){
				msgEnterFinalLine(EndType.YouLost);
			}

		}else if( m_state == LvlState.END ) {

			// In END the warning sound and life alert are shut off every frame.
			if( m_sndTimeWarning != null ) {
				Destroy(m_sndTimeWarning);
				m_sndTimeWarning = null;
			}

			//life blinking effect
			m_fWaitLifeAlertTm = 0;
			ShowLifeAlert(false);

			// Five seconds after entering END the result scene loads.
			if(Time.time - m_fStateChangedTm > 5.0f) {

				LoadLevel("scnResult");

			}

			//음량을 점차 줄여 나감.
			m_bgm.volume = Mathf.Lerp(m_bgm.volume, 0, Time.deltaTime * 1);

		}//if( m_state == LvlState.END ) {

	}

	/// <summary>
	/// The pause menu replaces the HUD only for a plain pause; during a resume countdown, an open
	/// buy dialog or the guide, the HUD is drawn instead.
	/// </summary>
	public override void OnGUI() {

		if(GD.bPause &&
			!this.m_resumeCounting &&
			m_buyItemDlg == BuyItemType.None &&
			!jsUserGuide.IsGuiding()){
			ShowPauseUIs();
		}else{
			ShowGameUIs();

			if(m_buyItemDlg != BuyItemType.None){
				ShowBuyItemDlg();
			}
		}


	}

	public virtual void ShowPauseUIs(){
		// pause UI

		//
		UIUtil.DrawHorzScalableFrameAs4G(198, 100, 580, 450,
			m_txImgset1, new Rect(658, 3, 60, 251));

		UIUtil.DrawHorzFrameAs4G(220, 140, 220, 220,
			m_txImgset1, new Rect(728, 4, 55, 250));
		if( UIUtil.ButtonAs4G(230, 136,
			GD.Lang()+"btnResume",
			GD.Lang()+"btnResumeD" 	)	) {

			Util.PlaySound("sfxBtnDown", false);

			// In PREPARE it unpauses at once and the start counter continues; in a run a 0.5 s
			// countdown comes first, and Update unpauses when it ends.
			if( m_state == LvlState.PREPARE ) {
				//바로 현재 진행중
				Pause( false );
			}else{
				//like a before at pos.
				this.m_startCounter.Init(0.50f);
				this.m_resumeCounting = true;
			}
		}

		//
		UIUtil.DrawHorzFrameAs4G(220, 420, 228, 98,
			m_txImgset1, new Rect(728, 4, 55, 250));
		if( UIUtil.ButtonAs4G(210, 420,
			GD.Lang()+"btnBack",
			GD.Lang()+"btnBackD"	) ) {

			Util.PlaySound("sfxBtnDown",false);

			// Records are saved before leaving, as with Replay.
			GD.UpdateRecords();
			LoadLevel("scnStation");
		}

		//
		UIUtil.DrawHorzFrameAs4G(480, 420, 246, 98,
			m_txImgset1, new Rect(728, 4, 55, 250));
		if( UIUtil.ButtonAs4G(470, 416,
			GD.Lang()+"btnReplay",
			GD.Lang()+"btnReplayD" 	)) {

			Util.PlaySound("sfxBtnDown",false);

			GD.UpdateRecords();
			// Reloads the level by a two-digit scene name, e.g. nCurLevel 3 gives scnRace03.
			LoadLevel("scnRace" + GD.nCurLevel.ToString("D2"));
		}

		// sound switch
		if ( UIUtil.ButtonAs4G(484, 134,
				"btnSound"+(GameSetting.bSoundOn ? "On" : "Off"),
				"btnSound"+(GameSetting.bSoundOn ? "On" : "Off")) ) {

			Util.PlaySound("sfxBtnDown",false);

			GameSetting.bSoundOn = !GameSetting.bSoundOn;
			// Sound works through AudioListener.volume; m_bgm ignores listener volume, so music
			// has its own switch.
			AudioListener.volume = (GameSetting.bSoundOn ? 1 : 0);
		}

		// music switch
		if ( UIUtil.ButtonAs4G(680, 130,
					"btnMusic"+(GameSetting.bMusicOn ? "On" : "Off"),
					"btnMusic"+(GameSetting.bMusicOn ? "On" : "Off")) ) {

			Util.PlaySound("sfxBtnDown",false);

			GameSetting.bMusicOn = !GameSetting.bMusicOn;
			// GD.bPause is true while this menu is open, so turning music on here pauses it;
			// Pause(false) starts it later.
			if( GameSetting.bMusicOn && !GD.bPause ) m_bgm.Play(); else m_bgm.Pause();
		}

		// tilt/tap ctrl  switch
		string vname = GD.bTapMode ? "btnCtrlTap" : "btnCtrlTilt";
		if ( UIUtil.ButtonAs4G(480, 280, vname, vname+"D") ) {

			Util.PlaySound("sfxBtnDown",false);

			GD.bTapMode = !GD.bTapMode;
		}
	}

	/// <summary>
	/// true starts a 3.5 s alert with its sound and false clears it; ShowGameUIs draws the alert
	/// while m_fLifeAlertTm is non-zero.
	/// </summary>
	public virtual void ShowLifeAlert(bool _show){
		if(_show == true){

			Util.PlaySound("sfxLifeAlert", false);

			this.m_fLifeAlertTm = 3.5f;
		}else{
			this.m_fLifeAlertTm = 0f;
		}
	}

	public virtual void ShowBuyItemDlg(){

		//
		UIUtil.DrawHorzScalableFrameAs4G(196, 130, 588, 390,
			m_txImgset1, new Rect(658, 3, 60, 251));

		UIUtil.DrawTexAs4G (392, 148, m_txImgset1, new Rect(286, 684, 178, 50));
		if(m_buyItemDlg == BuyItemType.Food){
			UIUtil.DrawTexAs4G (270, 240,
				GD.Lang()+"msgBuyFood");
		}else if (m_buyItemDlg == BuyItemType.Chilli){
			UIUtil.DrawTexAs4G (270, 240,
				GD.Lang()+"msgBuyChilli");
		}else if (m_buyItemDlg == BuyItemType.Sandglass){
			UIUtil.DrawTexAs4G (270, 240,
				GD.Lang()+"msgBuySandglass");
		}

		// buy select
		if ( UIUtil.ButtonAs4G(226, 406,
				GD.Lang()+"btnBack", GD.Lang()+"btnBackD",
				!this.m_bWaitingBuyItem, true) ) {

			// Back closes the dialog but queues its item, so after the resume countdown the item
			// is used if a purchase raised its count.
			Util.PlaySound("sfxBtnDown",false);

			m_waitingItem = m_buyItemDlg;
			m_buyItemDlg = BuyItemType.None;

			this.m_startCounter.Init(0.50f);
			this.m_resumeCounting = true;
		}

		if ( UIUtil.ButtonAs4G(580, 406,
				GD.Lang()+"btnBuy",  GD.Lang()+"btnBuyD",
				!this.m_bWaitingBuyItem, true) ) {

			Util.PlaySound("sfxBtnDown",false);

			// Starts a store purchase that Update polls; both dialog buttons stay disabled until
			// the wait ends.
			m_bWaitingBuyItem = true;

			switch(m_buyItemDlg){
			case BuyItemType.Food:
				jsScnStore.BuyItemSet(jsScnStore.FOOD_BID);
				break;
			case BuyItemType.Chilli:
				jsScnStore.BuyItemSet(jsScnStore.CHILLI_BID);
				break;
			case BuyItemType.Sandglass:
				jsScnStore.BuyItemSet(jsScnStore.SANDGLASS_BID);
				break;
			default:
				break;
			}
		}

		//Show message during the buying process
		if(this.m_bWaitingBuyItem){
			UIUtil.DrawHorzScalableFrameAs4G(320, 210, 320, 200,
				m_txImgset1, new Rect(722, 4, 55, 248));
			UIUtil.DrawHorzScalableFrameAs4G(310, 200, 340, 220,
				m_txImgset1, new Rect(722, 4, 55, 248));

			// Shows the failure text while its timer runs, and the waiting image otherwise.
			if(m_fBuyFaildMsgTm > 0f){
				UIUtil.DrawTexAs4G (UIUtil.SafeXPos(480, -100), 240,
					GD.Lang()+"msgConnectionFailed");
			}else{
				UIUtil.DrawTexAs4GAtCenterH (-120, 240,
					m_txImgset1, new Rect(290, 877, 240, 141));
			}
		}
	}

	/// <summary>
	/// Each use method spends one item and stamps its cooldown time; with none left it returns
	/// without effect.
	/// </summary>
	public virtual void useChilliItem () {
		if(GD.nChillis < 1) return;

		this.m_btnChilliTm = Time.time;

		GD.nChillis --;
		m_xox.DoChilli();
	}

	public virtual void useSandglassItem () {
		if(GD.nSandgls < 1) return;

		this.m_btnSandglassTm = Time.time;

		GD.nSandgls --;
		// Adds 20 s, which msgAddTime caps at 60 s in total.
		msgAddTime(20);
	}

	public virtual void useFoodItem (){
		if(GD.nFoods < 1) return;

		//life blinking effect
		this.m_fWaitLifeAlertTm = 0;
		this.ShowLifeAlert(false);

		this.m_btnFoodTm = Time.time;

		m_nLife ++;
		GD.nFoods --;
	}

	/// <summary>
	/// _f is the elapsed part of the 2 s cooldown. The mask loses _f*96 px from its top, so it
	/// shrinks downward: _f 0.25 gives hh 24, which draws the bottom 72 px at _y+24.
	/// </summary>
	public virtual void DrawItemBtnMask (float _x, float _y, float _f){
		float hh = Mathf.FloorToInt( _f * 96 );
		UIUtil.DrawTexAs4G(_x, _y + hh,
			m_txImgset1, new Rect(856, 274+hh, 96, 96-hh));
	}

	/// <summary>
	/// With a count below 1, pressing pauses and opens the buy dialog for that item instead of
	/// using it.
	/// </summary>
	public virtual void DrawItemBtn(float _x, string _tex, int _cnt, float _usedTm, BuyItemType _item, bool _enable){
		if( UIUtil.ButtonAs4G(_x, 524, _tex, _tex+"D", _enable) ) {

			Util.PlaySound("sfxBtnDown",false);

			if(_cnt < 1){
				m_resumeCounting = false;
				Pause( true );
				m_buyItemDlg = _item;
			}else if(_item == BuyItemType.Chilli){
				useChilliItem();
				jsUserGuide.Notify(GuideNotify.Chillied, string.Empty);
			}else if(_item == BuyItemType.Food){
				useFoodItem();
				jsUserGuide.Notify(GuideNotify.Fooded, string.Empty);
			}else{
				useSandglassItem();
				jsUserGuide.Notify(GuideNotify.Sandglassed, string.Empty);
			}
		}
		// The item count is printed beside the button.
		UIUtil.PrintInteger((int)(_x + 70), 586, _cnt, 5, 0);

		// Cooldown fraction: 1 s after use gives 0.5; values below 0 or at 1 and above draw no
		// mask.
		float _f = (Time.time - _usedTm) / 2f;
		if(_f >= 0 && _f < 1){
			DrawItemBtnMask(_x, 524, _f);
		}
	}

	public virtual void ShowGameUIs(){
		//-----------------------------------------------------------------------------------
		// Start counting
		bool _enable_synced = (!this.m_resumeCounting) && (m_buyItemDlg == BuyItemType.None);
		// _enable_synced is false during a resume countdown or while the buy dialog is open; it
		// gates the wrong-way button, tap input and, together with RUN, the item buttons.
		jsUserGuide.MaskInput();	//work.
		m_aniTxRush.OnGUI();

		if( m_startCounter.IsVisible() ) {

			if( m_startCounter.GetCount() > 0 ) {
				UIUtil.PrintInteger(450, 150, m_startCounter.GetCount(), 1, 0);
				if(m_startCounter.IsChangedCounter()){
					Util.PlaySound("sfxCount", false);
				}
			}else{
				// GO appears only after the opening count, not after a resume.
				if(!this.m_resumeCounting){
					UIUtil.DrawTexAs4G (410, 146, m_txImgset1, new Rect(318, 112, 124, 78) ); // GO
				}
			}



		}

		//게임 시작하자 마자 미리 보여주는 까자. 즉 시작이 악담하는 마크.
		if( m_state == LvlState.PREPARE &&
			(2f <= Time.timeSinceLevelLoad) &&
			(Time.timeSinceLevelLoad <= 6f )){

			// The bubble shows from 2 to 6 s after load while still in PREPARE; the voice plays on
			// its first frame only.
			if((!m_talkStarted)) {
				Util.PlaySound("sfxSayGo", false, 0.3f);
				m_talkStarted = true;
			}

			UIUtil.DrawTexAs4G ( 550, 100, 400, 260, m_txImgset1, new Rect(585, 264, 256, 144) );	//---

			UIUtil.DrawTexAs4G ( 520, 300, m_txImgset1, new Rect(782, 180, 90, 74) );	//p.cap..

			switch(m_talkIdx){
			case 0:
				UIUtil.DrawTexAs4G ( 610, 180, m_txImgset1, new Rect(528, 698, 272, 95) );
				break;
			case 1:
				UIUtil.DrawTexAs4G ( 620, 190, m_txImgset1, new Rect(534, 924, 180, 82) );
				break;
			case 2:
				UIUtil.DrawTexAs4G ( 630, 160, m_txImgset1, new Rect(531, 797, 236, 124) );
				break;
			case 3:
				UIUtil.DrawTexAs4G ( 630, 180, m_txImgset1, new Rect(779, 813, 234, 94) );
				break;
			case 4:
				UIUtil.DrawTexAs4G ( 630, 170, m_txImgset1, new Rect(805, 698, 219, 112) );
				break;
			case 5:
				UIUtil.DrawTexAs4G ( 600, 164, m_txImgset1,
					new Rect(775, 906, 251, 123) );
				//best score display
				    UIUtil.PrintInteger((int)UIUtil.SafeXPos(600, 180), 192, GD.nBestScore, 5, 0);
				break;
			}

		}


		//if on wrong way
		if( this.m_state == LvlState.RUN &&
			this.m_xox.isWrongWay){
			UIUtil.DrawHorzFrameAs4G (260, 180, 420, 76,
				m_txImgset1, new Rect(578, 4, 80, 252));
			if( UIUtil.ButtonAs4G (280, 186,
				GD.Lang()+"btnWrongWay",
				GD.Lang()+"btnWrongWayD",
				_enable_synced ) ) {

				Util.PlaySound("sfxBtnDown",false);

				// The wrong-way button resets the player's direction and recalibrates the
				// accelerometer.
				this.m_xox.FixDirection();
				Accelerometer.Reset();
			}

		}

		//-----------------------------------------------------------------------------------
		// gui

		// current lap
		UIUtil.DrawTexAs4G (16, 12, m_txImgset1, new Rect(886, 174, 58, 58));
		UIUtil.PrintInteger( 80, 14, GD.nCurrLaps, 3, 0);

		// current score
		UIUtil.DrawTexAs4G (220, 14, m_txImgset1, new Rect(0, 0, 56, 60));
		UIUtil.PrintInteger( 284, 14, GD.nCurrScore, 3, 0);

		// time
		UIUtil.DrawTexAs4G (490, 14, m_txImgset1, new Rect(54, 2, 62, 60));
		// The fourth argument switches between 3 and 2 on alternate whole seconds once time is at
		// or below WARNING_TIME: 7.4 s floors to 7, which is odd, giving 2.
		int col3 = ( m_fLeftTime <= WARNING_TIME ) ?
				( Mathf.FloorToInt(m_fLeftTime*1.0f) % 2 == 0 ? 3 : 2) : 3;
		UIUtil.PrintInteger(560, 14, (int)m_fLeftTime, col3, 2);

		// life
		UIUtil.DrawTexAs4G (680, 16, m_txImgset1, new Rect(234, 13, 54, 46));
		// Fill width is 54 px times m_nLife/m_nTotalLife, e.g. 3 of 5 gives 32.4 px.
		UIUtil.DrawTexAs4G (680, 16, m_txImgset1,
			new Rect(296, 13, 54.0f * m_nLife/m_nTotalLife, 46));
		// At exactly one life the same alternation runs on Time.time.
		int col = ( m_nLife == 1 ) ?
				( Mathf.FloorToInt(Time.time*1.0f) % 2 == 0 ? 3 : 2) : 3;
		UIUtil.PrintInteger(750, 14, m_nLife, col, 0);

		// money
		UIUtil.DrawTexAs4G (16, 78, m_txImgset1, new Rect(795, 6, 63, 63));
		UIUtil.PrintInteger(85, 84, GD.nMoney, 4, 0);

		// pause
		if( UIUtil.ButtonAs4G(874, 10, "btnPause", "btnPauseD",
				!this.m_bWaitingBuyItem) ) {

			Util.PlaySound("sfxBtnDown",false);

			// Pausing is refused during a purchase wait because the button is disabled then.
			m_resumeCounting = false;
			Pause( true );

		}

		//------
		// End
		if(m_state == LvlState.END) {
			// The end banner waits 2.5 s after END; Success draws none.
			if (Time.time - this.m_fStateChangedTm > 2.5f) {
				//-----------------------------------------------------------------------------------
				// End result

				if( m_endType == EndType.YouLost) {
					UIUtil.DrawTexAs4G (367, 150, m_txImgset1, new Rect(292, 794, 225, 63) );
				}else if(m_endType == EndType.TimeEnd){
					UIUtil.DrawTexAs4G (372, 140, m_txImgset1, new Rect(707, 613, 216, 83) );
				}

			}
		}

		//collided
		float frmEnterCl = Time.time - this.m_fCollideEnteredTm;
		// Hit overlay stays opaque for 1 s, then fades linearly to 0 at 2 s: 1.5 s gives alpha
		// 0.5. GUI.color is reset so later draws are not faded.
		if(frmEnterCl > 0 && frmEnterCl < 2f){
			GUI.color = new Color(1,1,1,1f-Mathf.Clamp01((frmEnterCl-1f)/1f));
			UIUtil.DrawBGTexAs4G ("PengZhuang");
			GUI.color = new Color(1,1,1,1);
		}

		//-----------------------------------------------------------------------------------
		// Tap controller
		int mtc = 0;
		// Tap flags are cleared on every OnGUI call and rebuilt from current touches, so lifting a
		// finger stops steering.
		m_xox.m_bLeftTap = false;
		m_xox.m_bRightTap = false;

		if(GD.bTapMode){
			// When input is not synced the loop never runs and both flags stay false.
			for(mtc=0;mtc<MultiToucher.Count() && _enable_synced != false;mtc++){
				Vector2 tmpPos = MultiToucher.GetPos(mtc);
				TouchPhase tmpSta = MultiToucher.GetState(mtc);
				bool _is_began = (tmpSta == TouchPhase.Began);
				// A touch counts only inside the guide's allowed area and while Began, Moved or
				// Stationary; only Began plays the click sound.
				bool _is_valid = jsUserGuide.IsValidRect(tmpPos);
				if(_is_valid){
					_is_valid = _is_began || tmpSta == TouchPhase.Moved || tmpSta == TouchPhase.Stationary;
				}
				bool is_vp = _is_valid;

				//
				if( new Rect(0, 356, UIUtil.SafeXPos(0, 138), 168).Contains ( tmpPos ) ) {
					// Left zone: a strip 168 high starting at y 356 on the left edge; it also
					// notifies the guide.
					if( is_vp ) {
						if(_is_began) Util.PlaySound("sfxCtrlDir",false);
						m_xox.m_bLeftTap = true;
						jsUserGuide.Notify(GuideNotify.Dired, string.Empty);
					}
				}

				//
				if( new Rect(UIUtil.SafeXPos(960, -138), 356,
					UIUtil.SafeXPos(0, 138), 168).Contains ( tmpPos )) {
					// Right zone mirrors the left from the right edge but sends no guide notice.
					if( is_vp ) {
						if(_is_began) Util.PlaySound("sfxCtrlDir",false);
						m_xox.m_bRightTap = true;
					}
				}
			}

			UIUtil.DrawTexAs4G (10, 386,
				(!m_xox.m_bLeftTap) ? "btnLeft" : "btnLeftD" );
			UIUtil.DrawTexAs4G (UIUtil.SafeXPos(960, -138), 386,
				(!m_xox.m_bRightTap) ? "btnRight" : "btnRightD" );

		}
			//------------------------------------------------------------------------end of tap ctrl

		// items
		bool _enable_items = _enable_synced && m_state == LvlState.RUN;
		// Item buttons work only in RUN with input synced.
		DrawItemBtn(UIUtil.SafeXPos(0, 5), "btnChilli", GD.nChillis, m_btnChilliTm, BuyItemType.Chilli, _enable_items);
		DrawItemBtn(UIUtil.SafeXPos(0, 111), "btnFood", GD.nFoods, m_btnFoodTm, BuyItemType.Food, _enable_items);
		DrawItemBtn(UIUtil.SafeXPos(0, 217), "btnSandglass", GD.nSandgls, m_btnSandglassTm, BuyItemType.Sandglass, _enable_items);

		//
		ShowEnergyBar();

		//life alert
		if(this.m_fLifeAlertTm != 0){
			//boarder
			UIUtil.DrawTexAs4G( 540, 220, 256, 144, m_txImgset1, new Rect(585, 264, 256, 144) );	//---
			UIUtil.DrawTexAs4G ( 520, 330, 45, 36, m_txImgset1, new Rect(782, 180, 90, 74) ); //ranking arrow.
			//message
			GUI.color = ( Mathf.FloorToInt(m_fLifeAlertTm * 2)%2 == 0)? new Color(1,1,1,1) : new Color(0.8f,0,0,1);
			// Drawn in the colour set just above, which alternates every 0.5 s of m_fLifeAlertTm:
			// 3.2 gives 6, even, so white; 2.9 gives 5, odd, so red.
			UIUtil.DrawTexAs4G ( UIUtil.SafeXPos(668, -90), 256, m_txImgset1, new Rect(776, 540, 180, 72) );
			GUI.color = new Color(1,1,1,1);
		}

		//----------------------------------------
		//for _Guide..
		jsUserGuide.DrawGuide();
		//----------------------------------------
	}

	//----------------------------------------------
	//------each scene is differ on street.
	public virtual void DrawGuideFrame(float _x, float _y, float _cx, float _cy, bool _inverse){
		// With _inverse the side image is placed past the frame's right edge with a negative
		// width.
		if(!(_inverse)){
			UIUtil.DrawTexAs4G (_x-200, _y+80, 186, 230, m_txImgset1, new Rect(0, 605, 281, 348));
		}else{
			UIUtil.DrawTexAs4G (_x+_cx+200, _y+80, -186, 230, m_txImgset1, new Rect(0, 605, 281, 348));
		}
		UIUtil.DrawTexAs4G(_x, _y, _cx, _cy, m_txImgset1, new Rect(585, 264, 256, 144));	//---
		// The frame is drawn a second time with a yellow tint over the plain one.
		GUI.color = new Color(1,1,0,1);
			UIUtil.DrawTexAs4G(_x, _y, _cx, _cy, m_txImgset1, new Rect(585, 264, 256, 144));	//---
		GUI.color = new Color(1,1,1,1);
	}
	public virtual void DrawMaskRect(Rect _rect){
		// Empty or negative rects draw nothing.
		if(_rect.width <=0 || _rect.height <= 0)
			return;
		UIUtil.DrawTexAs4G(_rect.x, _rect.y,
			_rect.width, _rect.height,
			m_txImgset1, new Rect(740, 48, 10, 10));
	}
	//----------------------------------------------

	public virtual void ShowEnergyBar() {

		// Shown only while the rush charge is being consumed. The fill is right-aligned, so it
		// shrinks from the left: value 0.5 gives 170 px starting 170 px in.
		if (m_xox.m_rushCharge != null && m_xox.m_rushCharge.IsConsume() )  {
			Rect rt = new Rect(601, 471, 340, 22);
			Rect rt2 = rt;
			rt2.width = m_xox.m_rushCharge.GetVal() * rt.width;
			rt2.x = rt.x + rt.width - rt2.width;

			UIUtil.DrawTexAs4GAtCenterH(-170, 90, m_txImgset1, new Rect(594, 498, 354, 38));
			UIUtil.DrawTexAs4GAtCenterH(-162 + (rt.width - rt2.width), 100, m_txImgset1, rt2);
		}
	}

	/// <summary>
	/// Central pause switch. Music resumes only in RUN with music on; GD.bPause is what Update
	/// checks; the player and start counter are told; the warning loop pauses or resumes with it.
	/// </summary>
	public virtual void Pause(bool pause) {

		//audio
		if( pause || !GameSetting.bMusicOn ) {
			if( m_bgm ) m_bgm.Pause();
		} else {
			if(m_state == LvlState.RUN && m_bgm) m_bgm.Play();
		}

		GD.bPause = pause;
		this.m_xox.gameObject.SendMessage("msgPause");
		this.m_startCounter.Pause( GD.bPause );

		// The else binds to the inner if: on unpause the warning resumes only if its AudioSource
		// is enabled.
		if( m_sndTimeWarning ) if( pause ) m_sndTimeWarning.GetComponent<AudioSource>().Pause();
			else if( m_sndTimeWarning.GetComponent<AudioSource>().enabled ) m_sndTimeWarning.GetComponent<AudioSource>().Play();

		System.GC.Collect();
	}


	/// <summary>
	/// All state changes go through here so END timing has a start time.
	/// </summary>
	public virtual void ChangeState(LvlState _state) {
		m_state = _state;
		m_fStateChangedTm = Time.time;
	}

	/// <summary>
	/// Types 0, 1 and 2 each raise their own counter and add GD's rate to the score; any other
	/// value is ignored.
	/// </summary>
	public virtual void msgCatchScoreItem(int nScoreItemType) {

		switch(nScoreItemType) {
		case 0 :
			GD.nMuTongCnt ++;
			GD.nCurrScore += GD.MARK_RATE_MUTONG;
			break;

		case 1 : // 닭
			GD.nCockCnt ++;
			GD.nCurrScore += GD.MARK_RATE_COCK;
			break;

		case 2 : // 돼지
			GD.nPigCnt ++;
			GD.nCurrScore += GD.MARK_RATE_PIG;
			break;
		}
	}

	/// <summary>
	/// Switches to END, records why, tells the player to finish and stops the rush animation;
	/// Update then hands off to the result scene.
	/// </summary>
	public virtual void msgEnterFinalLine(EndType _endType) {

		this.ChangeState(LvlState.END);
		this.m_endType = _endType;
		this.m_xox.gameObject.SendMessage ("msgFinish");
		this.m_aniTxRush.Play (false);
	}

	//-----------------------------------------------------------------------------

	public virtual void msgAddTime(int _addTm) {

		//-----------------------------------------------------------------------------------
		if(m_state != LvlState.RUN) return;

		// stop alert
		if(m_sndTimeWarning != null) {
			// Adding time silences the warning; Update restarts it if the new total is still below
			// WARNING_TIME.
			Destroy(m_sndTimeWarning);
			m_sndTimeWarning = null;
		}

		// get time item sfx
		Util.PlaySound("sfxGetTime", false, 0.8f );

		// Capped at 60 s: 50 left plus 20 gives 60.
		m_fLeftTime = Mathf.Min( 60, m_fLeftTime + _addTm );
	}

	public virtual void msgShowRushEff(bool _play){
		// Starts or stops the rush animation.
		m_aniTxRush.Play(_play);
	}

	public virtual void msgCollidEntered(){
		// Hits count only in RUN. Lives floor at 0, and Update ends the race with YouLost at 0;
		// dropping to exactly one life schedules the alert 1.2 s later.
		if(m_state != LvlState.RUN) return;

		this.m_fCollideEnteredTm = Time.time;
		this.m_nLife = Mathf.Max(this.m_nLife-1, 0);

		this.m_xox.gameObject.SendMessage("msgVibrate");

		Util.PlaySound("sfxBullCry", false);

		//life blinking effect
		if(m_nLife == 1){this.m_fWaitLifeAlertTm = 1.2f;}
	}

}
