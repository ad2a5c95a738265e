/*
 * Runs the main station menu. Falling leaves and drifting butterflies are animated behind the
 * menu. m_screenState selects which UI OnGUI draws: the station buttons, the options panel in
 * their place, or the pursuer purchase dialog on top of disabled station buttons. Start creates
 * the decorations, starts the music, makes sure GD.gear exists and destroys leftover objects
 * tagged "cache". Update moves the decorations and pays a one-time reward when the like check
 * succeeds; Escape quits the application.
 */
using UnityEngine;
using System;


[Serializable]
public class jsScnStation : Scene
{
	public float LEVEL_TIME = 300;

	private int LEAVES_CNT = 4;
	private int BUTTERFLY_CNT = 3;
	private Texture2D m_txImgset1;
	private FlyLeaf[] m_flyLeaves;
	private Butterfly[] m_butterflies;
	
	// Sceen state
	public enum ScreenState
	{
		STATION,
		OPTIONS,
		DLG_PURSUER
	}
	private ScreenState m_screenState = ScreenState.STATION;
	private	AudioSource	m_bgm;
	private bool	m_bSendedFacebook = false;
	private	bool	m_bNeedShowFacebookTip = false;
	
	/// <summary>
	/// A leaf that falls at a constant random speed while swaying sideways. It respawns through
	/// Init after passing below the screen.
	/// </summary>
	[Serializable]
	public class FlyLeaf
	{		
		public static float VIBRATION_TM = 0.5f;
		
		private float m_fX;
		private float m_fY;
		private float m_fGravity;
		private float m_fXStart;
		private float m_fXEnd;
		private float m_fTime;

		private TxAnimator	m_aniTx;
		
		public FlyLeaf()
		{
			m_aniTx = new TxAnimator("UI/aniLeaf_", 4, 0.5f, true);
			Init();
		}
		
		/// <summary>
		/// Chooses a fresh random start x, start y and fall speed. m_fTime = 0 makes the next
		/// Update pick a new sway target at once.
		/// </summary>
		public virtual void Init()
		{
			m_fX = UnityEngine.Random.Range(100, 350);
			m_fY = UnityEngine.Random.Range(-30, -650);
			m_fGravity = UnityEngine.Random.Range(30, 70);
			m_fTime = 0;
		}
		
		public virtual void Update()
		{
			// Every VIBRATION_TM seconds a new x target is chosen within ±30 of the current x.
			// Between targets x eases there through Util.Smooth, with progress rising from 0 to 1
			// as m_fTime counts down.
			m_fTime = Mathf.Max(0, m_fTime - Time.deltaTime);
			if (m_fTime <= 0)
			{
				m_fTime = VIBRATION_TM;
				m_fXStart = m_fX;
				m_fXEnd = m_fXStart + UnityEngine.Random.Range(-30, 30);
			}
			m_fX = Mathf.Lerp(m_fXStart, m_fXEnd, Util.Smooth(1.0f - m_fTime / VIBRATION_TM));
			// The speed is added linearly, so the leaf falls at a steady m_fGravity units per
			// second, for example 50 units per second.
			m_fY += m_fGravity * Time.deltaTime;
			
			// Leaves below UIUtil.SCR_CY + 100 are reused rather than destroyed, which keeps
			// LEAVES_CNT constant.
			if (m_fY > UIUtil.SCR_CY + 100)
			{
				Init();
			}
			
			m_aniTx.SetPos(m_fX, m_fY);
			m_aniTx.Update();
		}
		
		public virtual void OnGUI()
		{
			m_aniTx.OnGUI();
		}
	}
	
	/// <summary>
	/// Same scheme as FlyLeaf turned sideways: it moves right at a steady speed, bobs ±30
	/// vertically every second and respawns off the left edge after passing UIUtil.SCR_CX + 100.
	/// </summary>
	[Serializable]
	public class Butterfly
	{		
		public static float VIBRATION_TM = 1.0f;
		
		private float m_fX;
		private float m_fY;
		private float m_fSpeed;
		private float m_fYStart;
		private float m_fYEnd;
		private float m_fTime;

		private TxAnimator	m_aniTx;
		
		public Butterfly()
		{
			m_aniTx = new TxAnimator("UI/aniButterfly_", 4, 0.3f, true);
			Init();
		}
		
		public virtual void Init()
		{
			m_fX = UnityEngine.Random.Range(-1200, -20);
			m_fY = UnityEngine.Random.Range(100, 450);
			m_fSpeed = UnityEngine.Random.Range(50, 150);
			m_fTime = 0;
		}
		
		public virtual void Update()
		{
			m_fTime = Mathf.Max(0, m_fTime - Time.deltaTime);
			if (m_fTime <= 0)
			{
				m_fTime = VIBRATION_TM;
				m_fYStart = m_fY;
				m_fYEnd = m_fYStart + UnityEngine.Random.Range(-30, 30);
			}
			m_fX += m_fSpeed * Time.deltaTime;
			m_fY = Mathf.Lerp(m_fYStart, m_fYEnd, Util.Smooth(1.0f - m_fTime / VIBRATION_TM));
			
			if (m_fX > UIUtil.SCR_CX + 100)
			{
				Init();
			}
			
			m_aniTx.SetPos(m_fX, m_fY);
			m_aniTx.Update();
		}
		
		public virtual void OnGUI()
		{
			m_aniTx.OnGUI();
		}
	}

	public jsScnStation() 
	{
	}
	
	public override void Awake()
	{
		useGUILayout = false;
	}
	
	public override void Start()
	{
		base.Start();
		
		GD.bPause = false;
		
		int i = 0;
		m_flyLeaves = new FlyLeaf[LEAVES_CNT];
		for (i=0; i<LEAVES_CNT; i++)
			m_flyLeaves[i] = new FlyLeaf();
			
		m_butterflies = new Butterfly[BUTTERFLY_CNT];
		for (i=0; i<BUTTERFLY_CNT; i++)
			m_butterflies[i] = new Butterfly();
		
		m_txImgset1 = (Texture2D)Resources.Load("Textures/UI/" + GD.Lang() + "is01", typeof(Texture2D));	
		m_bgm = GameObject.Find("Main Camera").GetComponent<AudioSource>();
		// Music ignores the listener volume, so the options sound toggle mutes effects but not the
		// music.
		m_bgm.ignoreListenerVolume = true;
   		if (GameSetting.bMusicOn) m_bgm.Play();

		// Creates a default Gear only if none exists, so gear kept in GD from earlier scenes is
		// preserved.
		if (GD.gear == null)
			GD.gear = new Gear();
			
		// The int overload of Random.Range(0, 3) returns 0, 1 or 2, so this is true one time in
		// three.
		m_bNeedShowFacebookTip = (Mathf.FloorToInt(UnityEngine.Random.Range(0, 3)) == 1);
		
		// remove cached objects
		GameObject[] cachedObjs = GameObject.FindGameObjectsWithTag("cache");
		// Removes objects tagged "cache" that survive from earlier scenes.
		for (i=0; i<cachedObjs.Length; i++)
			Destroy(cachedObjs[i]);
	}
	
	public override void Update()
	{
		// Escape, which is also the Android back key in Unity, quits from this menu.
		if (Input.GetKeyDown(KeyCode.Escape))
			Application.Quit();
		
		base.Update();
		
		// falling leaves
		int i = 0;
		for (i = 0; i < LEAVES_CNT; i++)
			m_flyLeaves[i].Update();
		
		for (i = 0; i < BUTTERFLY_CNT; i++)
			m_butterflies[i].Update();
		
		// Facebook rewards current.
		if (m_bSendedFacebook && FBHelper.isFacebookLiked())
		{
			// Grants 500 money and sets GD.bFBLike once; clearing m_bSendedFacebook stops the
			// check from paying again on later frames.
			Util.PlaySound("sfxClapping", false);
			Util.PlaySound("sfxCount", false);
			GD.nMoney += 500;
			GD.bFBLike = true;
			GD.Save();
			m_bSendedFacebook = false;
		}
	}
	
	public override void OnGUI()
	{
		UIUtil.DrawBGTexAs4G("bg");
		
		// falling leaves
		int i = 0;
		for (i = 0; i < LEAVES_CNT; i++)
			m_flyLeaves[i].OnGUI();
		
		for (i = 0; i < BUTTERFLY_CNT; i++)
			m_butterflies[i].OnGUI();
		
		// station UI
		if (m_screenState == ScreenState.OPTIONS)		
			ShowOptionsUI();
		else
		{
			// Station buttons stay drawn under the pursuer dialog so the dialog appears on top of
			// them.
			ShowStationUI();
			if (m_screenState == ScreenState.DLG_PURSUER)
				ShowDlgForBuyingPursuer();
		}
	}
	
	public virtual void ShowStationUI()
	{			
		// Disabled while the pursuer dialog is open, so clicks go only to the dialog.
		bool bActionBtnEnabled = (m_screenState != ScreenState.DLG_PURSUER);
		
		// new palay button
		if (UIUtil.ButtonAs4G(0, 226, GD.Lang() + "btnNewPlay", GD.Lang() + "btnNewPlayD", bActionBtnEnabled))
		{
			Util.PlaySound("sfxBtnDown", false);
			GD.bContinueMode = false;			
			// New play always starts at scnRace00 with continue mode off.
			LoadLevelByLoadingScreen("scnRace00", 1.5f);			
		}
		
		// go to Byre button
		if (UIUtil.ButtonAs4G(-15, 420, GD.Lang() + "btnByre", GD.Lang() + "btnByreD", bActionBtnEnabled))
		{
			Util.PlaySound("sfxBtnDown", false);
			LoadLevelByLoadingScreen("scnByre", 1.0f);		
		}
			
		// options button
		if (UIUtil.ButtonAs4G(-15, 515, GD.Lang() + "btnOptions", GD.Lang() + "btnOptionsD", bActionBtnEnabled))
		{
			Util.PlaySound("sfxBtnDown", false);
			m_screenState = ScreenState.OPTIONS;
		}
	}
	
	public virtual void ShowDlgForBuyingPursuer()
	{
		UIUtil.DrawHorzScalableFrameAs4G(196, 130, 588, 390, m_txImgset1, new Rect(658, 3, 60, 251));
		
		UIUtil.DrawTexAs4G(392, 148, m_txImgset1, new Rect(286, 684, 178, 50));
		UIUtil.DrawTexAs4G(280, 240, GD.Lang() + "msgBuyPursuer");
		if (UIUtil.ButtonAs4G(226, 406, GD.Lang() + "btnBack", GD.Lang() + "btnBackD"))
		{
			Util.PlaySound("sfxBtnDown", false);
			m_screenState = ScreenState.STATION;
		}
		if (UIUtil.ButtonAs4G(580, 406, GD.Lang() + "btnBuy", GD.Lang() + "btnBuyD"))
		{
			Util.PlaySound("sfxBtnDown", false);
			// Tells the store scene it was not opened from the byre.
			GD.isFromByreToStore = false;
			LoadLevel("scnStore");
		}
	}

	public virtual void ShowOptionsUI()
	{
		UIUtil.DrawHorzScalableFrameAs4G(196, 130, 588, 390, m_txImgset1, new Rect(658, 3, 60, 251));
		
		if (GD.bNameRegistered == true)
			UIUtil.DrawTexAs4G(392, 148, m_txImgset1, new Rect(224, 413, 192, 58));
		else
			UIUtil.DrawTexAs4G(392, 148, m_txImgset1, new Rect(224, 356, 192, 58));
		
		string	strSndBtnName = "btnSound" + (GameSetting.bSoundOn ? "On" : "Off");
		if (UIUtil.ButtonAs4G(270, 234, strSndBtnName, strSndBtnName))
		{
			Util.PlaySound("sfxBtnDown", false);
			GameSetting.bSoundOn = !GameSetting.bSoundOn;
			// Sound is toggled through the global listener volume, set to 1 or 0.
			AudioListener.volume = GameSetting.bSoundOn ? 1 : 0;
		}
		
		string	strMusicBtnName = "btnMusic" + (GameSetting.bMusicOn ? "On" : "Off");
		if (UIUtil.ButtonAs4G(442, 230, strMusicBtnName, strMusicBtnName))
		{
			Util.PlaySound("sfxBtnDown", false);
			GameSetting.bMusicOn = !GameSetting.bMusicOn;
			// Music is paused, not stopped, so turning it back on resumes it.
			if (GameSetting.bMusicOn)	m_bgm.Play(); else	m_bgm.Pause();
		}
		
		string strCtrlKnobBtnName = GD.bTapMode ? "btnCtrlTap" : "btnCtrlTilt";
		if (UIUtil.ButtonAs4G(500, 220, strCtrlKnobBtnName, strCtrlKnobBtnName + "D"))
		{
			Util.PlaySound("sfxBtnDown", false);
			// Like the sound and music flags, this change is written by GD.Save only when Back or
			// Credits is pressed.
			GD.bTapMode = !GD.bTapMode;
		}
		
		if (UIUtil.ButtonAs4G(226, 406, GD.Lang() + "btnBack", GD.Lang() + "btnBackD"))
		{
			Util.PlaySound("sfxBtnDown", false);
			GD.Save();
			m_screenState = ScreenState.STATION;
		}
		if (UIUtil.ButtonAs4G(490, 400, GD.Lang() + "btnCredits", GD.Lang() + "btnCreditsD"))
		{
			Util.PlaySound("sfxBtnDown", false);
			GD.Save();
			LoadLevel("scnCredits");
		}
	}
}
