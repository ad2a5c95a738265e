/*
 * Shows the best-record screen: two frames, the best laps and best score from GD, a button that
 * opens an external page and a Back button that returns to scnStation. Start resets the pause
 * flag, loads the language-specific UI image set and starts the camera's background music if music
 * is enabled. OnGUI redraws everything each GUI pass with fixed 4G-layout coordinates.
 */
using UnityEngine;
using System;


[Serializable]
public class jsScnRecord : Scene
{
	private Texture2D m_txImgset1;
	private Texture2D m_txNumbers;
	private	AudioSource	m_bgm;

	public jsScnRecord() 
	{
	}
	
	public override void Awake()
	{
		useGUILayout = false;
		GC.Collect(); // cleanup highwatermark
	}
	
	public override void Start()
	{
		base.Start();
		
		GD.bPause = false;
		
		m_txImgset1 = (Texture2D)Resources.Load("Textures/UI/" + GD.Lang() + "is01", typeof(Texture2D));	
		m_txNumbers = (Texture2D)Resources.Load("Textures/UI/isNumbers", typeof(Texture2D));	
		
		m_bgm = GameObject.Find("Main Camera").GetComponent<AudioSource>();
		// The music source ignores the listener volume, so the options sound toggle (which sets
		// AudioListener.volume) does not silence the music.
		m_bgm.ignoreListenerVolume = true;
   		if (GameSetting.bMusicOn) m_bgm.Play();
	}
	
	// Update is called once per frame
	public override void Update()
	{
		base.Update();
	}
	
	public override void OnGUI()
	{
		UIUtil.DrawBGTexAs4G("bg01");
		
		UIUtil.DrawHorzScalableFrameAs4G(14, 8, 328, 624, m_txImgset1, new Rect(963, 3, 54, 622));
		UIUtil.DrawHorzScalableFrameAs4G(354, 8, 592, 624, m_txImgset1, new Rect(963, 3, 54, 622));
		
		// Best record screen
		UIUtil.DrawTexAs4G(34, 146, m_txImgset1, new Rect(0, 605, 281, 348));
		
		// facebook		
		if (UIUtil.ButtonAs4G(132, 26, "btnFaceBook", "btnFaceBookD"))
		{
			Util.PlaySound("sfxBtnDown", false);
			Application.OpenURL("http://www.facebook.com/SampleStudioGames");
		}
		
		// back btn		
		UIUtil.DrawHorzFrameAs4G(52, 520, 250, 96, m_txImgset1, new Rect(847, 71, 64, 100));	
		// Button textures are looked up by name with the language prefix from GD.Lang(), so each
		// language needs its own pair.
		if (UIUtil.ButtonAs4G(64, 520, GD.Lang() + "btnBack", GD.Lang() + "btnBackD"))
		{
			Util.PlaySound("sfxBtnDown", false);
			LoadLevel("scnStation");
		}		
		
		// new record
		UIUtil.DrawTexAs4G(526, 46, m_txImgset1, new Rect(273, 512, 241, 69));
		
		// MutongCount
		UIUtil.DrawTexAs4G(380, 186, m_txImgset1, new Rect(480, 610, 222, 44));
		UIUtil.PrintInteger(670, 180, GD.nBestLaps);
		
		// CockCount
		UIUtil.DrawTexAs4G(382, 286, m_txImgset1, new Rect(516, 564, 247, 44));
		UIUtil.PrintInteger(670, 280, GD.nBestScore);

	}
}
