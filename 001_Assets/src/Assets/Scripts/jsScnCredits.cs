/*
 * Shows a credits screen. OnGUI draws the backdrop and a Back button that leads to scnStation. It
 * then scrolls 14 name images, cut from the isCredits texture, upward through CLIP_RECT. The names
 * sit 50 units apart and are centred on x 700, and DrawWithinClipRectVert trims each one at the
 * clip edges.
 */
using UnityEngine;

[System.Serializable]
public class jsScnCredits : Scene {

	private Rect CLIP_RECT = new Rect(450, 160, 510, 420);

	private Texture2D m_txImgset1;
	private Texture2D m_txImgset2;
	private Texture2D m_txISLoading;
	
	private AudioSource m_bgm;
	
	/// <summary>
	/// Y of the first name; it starts at 640, below the clip bottom at 580, and falls only while it
	/// is above −1500.
	/// </summary>
	private float m_curTopY = 640;

	private UnityEngine.Rect[] m_nameRCs = new UnityEngine.Rect[]{
		new UnityEngine.Rect( 14,	2, 262, 46),
		new UnityEngine.Rect(301,	8, 187, 42),
		new UnityEngine.Rect( 14,  56, 260, 46),
		new UnityEngine.Rect(304,  56, 175, 47),
		new UnityEngine.Rect( 14, 114, 340, 47),
		new UnityEngine.Rect(  6, 161, 234, 47),
		new UnityEngine.Rect( 14, 218, 290, 46),
		new UnityEngine.Rect( 14, 268, 285, 48),
		new UnityEngine.Rect(247, 163, 263, 47),
		new UnityEngine.Rect( 14, 317, 265, 47),
		new UnityEngine.Rect( 27, 365, 344, 47),
		new UnityEngine.Rect(  6, 413, 300, 48),
		new UnityEngine.Rect(323, 414, 176, 44),
		new UnityEngine.Rect(  6, 465, 330, 44)
	};

	public override void Start () {
		base.Start();
		m_txImgset1 = Resources.Load("Textures/UI/" + GD.Lang() + "is01", typeof(Texture2D)) as Texture2D;
		m_txImgset2 = Resources.Load("Textures/UI/" + GD.Lang() + "isCredits", typeof(Texture2D)) as Texture2D;
		m_txISLoading = Resources.Load("Textures/UI/" + GD.Lang() + "isLoading", typeof(Texture2D)) as Texture2D;
				
		m_bgm = GameObject.Find("Main Camera").GetComponent( typeof(AudioSource) ) as AudioSource;
		m_bgm.ignoreListenerVolume = true;
		if(GameSetting.bMusicOn) m_bgm.Play();
	}
	
	public override void Update(){ base.Update(); }
	public override void OnGUI() {
		UIUtil.DrawBGTexAs4G("bg01");
		
		UIUtil.DrawTexAs4G(20, 54, m_txISLoading, new Rect(3,0,508,296));

		UIUtil.DrawTexAs4G(620, 44, m_txImgset1, new Rect(222, 432, 170,58));		
		UIUtil.DrawHorzFrameAs4G(18, 534,  240, 86, m_txImgset1, new Rect(782,71,64,100));
		if(UIUtil.ButtonAs4G(28, 526, GD.Lang() + "btnBack",  GD.Lang() + "btnBackD") ){
			Util.PlaySound("sfxBtnDown");
			LoadLevel("scnStation");
		}
		
		// Draw Credit Names
		if(m_curTopY > -1500){
			// Falls 10 units per second of deltaTime each time OnGUI runs.
			m_curTopY -= Time.deltaTime * 10;
			for(var i=0; i<m_nameRCs.Length; i++){
				float x = 700 - m_nameRCs[i].width/2;
				float y = m_curTopY + 50*i;
				DrawWithinClipRectVert(x, Mathf.FloorToInt(y), m_txImgset2, m_nameRCs[i], CLIP_RECT);
			}
		}	
	}
	
	public virtual void DrawWithinClipRectVert(float _x, float _y, Texture2D _tx, Rect _rcSrc, Rect _rcClip){
		// Names lying wholly above or below the clip band are skipped.
		if(_y + _rcSrc.height < _rcClip.y  || _y > _rcClip.y + _rcClip.height ) return;
		var x = _x;
		var y = _y;
		var rc = _rcSrc;
		// Example: with clip top 160, a 46-high name at y 150 is drawn at 160 with source y
		// shifted by 10 and height 36.
		if(_rcClip.y > _y){ // TruncTop
			y = _rcClip.y;
			rc.y = rc.y + (y-_y);
			rc.height = rc.height - (y-_y);
		} 
		// Example: with clip bottom 580, a 46-high name at y 560 keeps only the top 20 units.
		if( y + rc.height > _rcClip.y+_rcClip.height ) rc.height = rc.height - (y+rc.height - (_rcClip.y+_rcClip.height)); //Trunc bottom
		
		UIUtil.DrawTexAs4G(x, y, _tx, rc);
	}
}
