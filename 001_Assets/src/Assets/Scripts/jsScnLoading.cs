/*
 * Shows a loading screen that survives the scene change. It starts an async load of s_loadScene;
 * on a fresh start it first calls GD.Load and picks a scene by GD.bUserGuided. Meanwhile it
 * animates a progress bar in eased steps and destroys itself once the bar is full and loading is
 * done. LoadScreen sets the target and duration and then opens scnLoading.
 */
using UnityEngine;

[System.Serializable]
public class jsScnLoading : MonoBehaviour {
	[System.NonSerialized]
	public static string s_loadScene = string.Empty;
	[System.NonSerialized]
	public static float  s_time = 1.0f;
	
	private Texture2D m_txISLoading = null;
	private AsyncOperation m_asyncLoading;

	private float m_percent = 0;	
	private float m_oldPercent;
	private float m_dstPercent;
	
	private float m_dstTm;
	private float m_curTm;
	
	public virtual void Start () {
		m_txISLoading = Resources.Load("Textures/UI/" + GD.Lang() + "isLoading", typeof(Texture2D)) as Texture2D;
		DontDestroyOnLoad(this);
		
		if(s_loadScene == string.Empty){
			GD.Load();
			s_loadScene = (GD.bUserGuided == false)?  "scnRace00":"scnStation";
		}
		
		Application.backgroundLoadingPriority = ThreadPriority.Low;
		m_asyncLoading = Application.LoadLevelAsync (s_loadScene);
		
		PrepareNextTarget();
	}
	
	public virtual void OnGUI() {
		UIUtil.DrawBGTexAs4G("bg01");

		UIUtil.DrawTexAs4GAtCenterH( -254, 90, m_txISLoading, new Rect(3,0,508,296));
		UIUtil.DrawTexAs4GAtCenterH( -170, 434,  m_txISLoading, new Rect(14, 423, 341*m_percent, 24));
		UIUtil.DrawTexAs4GAtCenterH( -178, 424,  m_txISLoading, new Rect(4, 375, 359, 45));
		UIUtil.DrawTexAs4G(UIUtil.SafeXPos(960, -260), 570,  m_txISLoading, new Rect(245, 320, 222, 44));
	}	
	
	public virtual void PrepareNextTarget(){
		// While loading, each step covers half of the remaining bar over s_time/2; once done, the
		// rest is covered in 0.3 seconds.
		m_dstTm = (!m_asyncLoading.isDone) ? (s_time/2.0f) : 0.3f;
		m_oldPercent = m_percent;
		// This is a delta, not a target: starting from 0 with s_time 1, the steps add 0.5 and then
		// 0.25, each over 0.5 s.
		m_dstPercent = (!m_asyncLoading.isDone) ? (1-m_percent)/2.0f : (1-m_percent);
		m_curTm = m_dstTm;
	}
		
	
	public virtual void Update () {
		if(m_percent==1.0f && m_asyncLoading.isDone){
			Destroy(this);
			return;
		}
		
		// When a step has elapsed, the next one is prepared and the bar holds for one frame.
		if(m_curTm <= 0){
			PrepareNextTarget();
			return;
		}
		
		m_curTm -= Time.deltaTime;
		m_percent = m_oldPercent + m_dstPercent* Mathf.Clamp01(1-m_curTm/m_dstTm);
	}	
	
	public static void LoadScreen(string _scene, float _time) { s_loadScene = _scene; s_time = _time; Application.LoadLevel("scnLoading"); }
}
