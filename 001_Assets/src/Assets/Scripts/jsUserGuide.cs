/*
 * Runs the in-race tutorial as a singleton state machine, reached through static wrappers that do
 * nothing once Init drops the instance when GD.bUserGuided is set. Each step from Dir to Help1
 * pauses the scene and animates a dark mask closing onto one target rectangle. The matching
 * completion notify is accepted only during that step: it unpauses, opens the mask and, except
 * after Sandglassed, queues the next step. _Update must run each frame for queued steps and the
 * mask animation, while _DrawGuide draws them. _MaskInput and IsValidRect block touches outside
 * the target, and the mask math uses a 960 by 640 layout.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;
using System.Collections;

public enum GuideNotify {
	None,
	None2,
	Dir,
	Dired,
	Jump,
	Jumped,
	Sandglass,
	Sandglassed,
	Collided,
	Food,
	Fooded,
	Chilli,
	Chillied,
	Help1,
	Help2
}

[System.Serializable]
public class jsUserGuide {

	[System.NonSerialized]
	static public jsUserGuide inst;
	[System.NonSerialized]
	static public float RECT_ANI_TM = 0.5f;
	
	[System.NonSerialized]
	static public jsScnRace scnScript;
	
	public float m_rectAniTm;
	public GuideNotify		m_state;
	public Rect[]			m_rcInput;
	public Rect[]			m_rcDraw;
	/// <summary>
	/// Holds pending NotifyElement entries, whose tm counts down in _Update.
	/// </summary>
	public UnityScript.Lang.Array 			m_ntyQueue;
	public Rect				m_rcDst;
	public Hashtable		m_didGuides;

	public int				m_frameCnt;
	
	public bool				m_fadeIn; // false
	
	public float			m_notifiedTm;
	
	private	 jsUserGuide() {
		m_state = GuideNotify.None;
		m_rcInput = new Rect[4];
		m_rcDraw = new Rect[4];
		m_didGuides = new Hashtable();
		m_ntyQueue = new UnityScript.Lang.Array();
	}
	
	/// <summary>
	/// Reuses and resets the instance across races; once the guide is done the instance is
	/// released, so every wrapper becomes a no-op.
	/// </summary>
	static public void Init(jsScnRace _scnSscript) {
		if (!GD.bUserGuided) {
			if (inst == null) {
				inst = new jsUserGuide();
			}
			if (inst != null) {
				inst._Init(_scnSscript);
			}
		}
		else {
			if (inst != null) {
				inst = null;
			}
			GC.Collect();
		}
	}
	
	static public void MaskInput() {
		if (inst != null) inst._MaskInput();
	}
	
	static public void DrawGuide() {
		if (inst != null) inst._DrawGuide();
	}
	
	static public void Notify(GuideNotify _nty, string _param) {
		if (inst != null) inst._Notify(_nty, _param);
	}
	
	static public bool IsGuiding() {
		return inst != null && inst._IsGuiding();
	}
	
	static public bool IsValidRect(Vector2 _pos) {
		// Without an instance every position counts as valid.
		return inst == null || inst._IsValidRect(_pos);
	}
	
	static public void Update() {
		if (inst != null) inst._Update();
	}
	
	private void _Init(jsScnRace _scnScript) {
		scnScript = _scnScript;
		m_frameCnt = 0;
		m_notifiedTm = 0;
		m_state = GuideNotify.None;
		m_fadeIn = false;
		m_didGuides.Clear();
		m_ntyQueue.Clear();
	}
	
	private bool _IsGuiding() {
		// True in every state except None and the five completion states, which includes Collided,
		// None2 and both help pages.
		return m_state != GuideNotify.None && m_state != GuideNotify.Jumped && m_state != GuideNotify.Chillied &&
			m_state != GuideNotify.Fooded && m_state != GuideNotify.Sandglassed &&
			m_state != GuideNotify.Dired;
	}
	
	private bool _IsValidRect(Vector2 _pos) {
		if(m_state == GuideNotify.None || m_state == GuideNotify.Jumped || m_state == GuideNotify.Chillied ||
			m_state == GuideNotify.Fooded || m_state == GuideNotify.Sandglassed ||
			m_state == GuideNotify.Dired)
			return true;
			
			// m_rcInput holds the four rects around the target, so only touches inside the target
			// pass.
			for(int i=0;i<4;++i){
				if(m_rcInput[i].Contains(_pos))
					return false;
			}
		
		return true;
	}
	
	private void _MaskInput() {
		if(m_state == GuideNotify.None || m_state == GuideNotify.Jumped || m_state == GuideNotify.Chillied ||
			m_state == GuideNotify.Fooded || m_state == GuideNotify.Sandglassed ||
			m_state == GuideNotify.Dired)
			return;
		
		switch(m_state){
		case GuideNotify.Help1:
			// Tapping this area moves Help1 to Help2; in Help2 the same tap ends the guide and
			// saves the completed flag.
			if(UIUtil.EmptyButtonAs4G(UIUtil.SafeXPos(480,-60),340,UIUtil.SafeXPos(0,120),120)){
				_Notify(GuideNotify.Help2,string.Empty);
				Util.PlaySound("sfxBtnDown",false);
			}
			
			break;
		case GuideNotify.Help2:
			if(UIUtil.EmptyButtonAs4G(UIUtil.SafeXPos(480,-60),340,UIUtil.SafeXPos(0,120),120)){
				_Notify(GuideNotify.None,string.Empty);
				Util.PlaySound("sfxBtnDown",false);
				GD.bUserGuided = true;
				GD.Save();
			}	
			break;
		}
		
		// Empty buttons over the surrounding rects swallow touches there, so only the target stays
		// reachable.
		for(int i=0;i<4;++i){
			UIUtil.EmptyButtonAs4G(m_rcInput[i].x,m_rcInput[i].y,
				m_rcInput[i].width,m_rcInput[i].height);
		}
	}
	
	private void _DrawGuide() {
		if(m_state == GuideNotify.None)
			return;
		
		// Draws the four mask rects; while the focus animation runs, _Update recomputes them each
		// frame.
		for(int i=0;i<4;++i){
			scnScript.DrawMaskRect(m_rcDraw[i]);
			scnScript.DrawMaskRect(m_rcDraw[i]);
		}
		
		// The text frames wait 0.3s after the notify, the blink rect starts after 1.0s, and the
		// help pages' next button starts after 2.0s.
		if(Time.time - m_notifiedTm <= RECT_ANI_TM - 0.2f)
			return;
		
		switch(m_state){
		case GuideNotify.Dir:
			scnScript.DrawGuideFrame(140,290,376,248,true);
			UIUtil.DrawTexAs4G(UIUtil.SafeXPos(328,-128),350,GD.Lang() + "tutLeftButton");
			
			if(!(Time.time-m_notifiedTm <= 0.5f + RECT_ANI_TM))
				_DrawBlinkRect();
			break;
		case GuideNotify.Jump:
			scnScript.DrawGuideFrame(530,190,376,248,false);
			UIUtil.DrawTexAs4G(UIUtil.SafeXPos(718,-128),250,GD.Lang() + "tutJump");
			
			if(!(Time.time-m_notifiedTm <= 0.5f + RECT_ANI_TM))
				_DrawBlinkRect();
			break;
		case GuideNotify.Sandglass:
			scnScript.DrawGuideFrame(m_rcDst.x - 30,m_rcDst.y - 280,376,248,true);
			UIUtil.DrawTexAs4G(UIUtil.SafeXPos(m_rcDst.x - 30 + 188,-128),
				m_rcDst.y - 280 + 60,GD.Lang() + "tutSandglass");

			if(!(Time.time-m_notifiedTm <= 0.5f + RECT_ANI_TM))
				_DrawBlinkRect();
			break;
		case GuideNotify.Food:
			scnScript.DrawGuideFrame(m_rcDst.x - 20,m_rcDst.y - 280,376,248,true);
			UIUtil.DrawTexAs4G(UIUtil.SafeXPos(m_rcDst.x - 20 + 188,-128),
				m_rcDst.y - 280 + 60,GD.Lang() + "tutFood");
			
			if(!(Time.time-m_notifiedTm <= 0.5f + RECT_ANI_TM))
				_DrawBlinkRect();
			break;
		case GuideNotify.Chilli:
			scnScript.DrawGuideFrame(m_rcDst.x - 10,m_rcDst.y - 280,376,248,true);
			UIUtil.DrawTexAs4G(UIUtil.SafeXPos(m_rcDst.x - 10 + 188,-128),
				m_rcDst.y - 280 + 60,GD.Lang() + "tutChilli");
			
			if(!(Time.time-m_notifiedTm <= 0.5f + RECT_ANI_TM))
				_DrawBlinkRect();
			break;
		case GuideNotify.Help1:
			scnScript.DrawGuideFrame(292,190,376,248,false);
			UIUtil.DrawTexAs4G(UIUtil.SafeXPos(480,-123),240,GD.Lang() + "tutHelp1");
			
			if(!(Time.time-m_notifiedTm <= 1.5f + RECT_ANI_TM)){
				if((Mathf.FloorToInt((Time.time - m_notifiedTm) * 2) % 2) != 0) {
					UIUtil.DrawTexAs4G(UIUtil.SafeXPos(480,-20),368,"btnNextHelp");
				}
			}
			break;
		case GuideNotify.Help2:
			scnScript.DrawGuideFrame(292,190,376,248,true);
			UIUtil.DrawTexAs4G(UIUtil.SafeXPos(480,-123),240,GD.Lang() + "tutHelp2");
			
			if(!(Time.time-m_notifiedTm <= 1.5f + RECT_ANI_TM)){
				if((Mathf.FloorToInt((Time.time - m_notifiedTm) * 2) % 2) != 0) {
					UIUtil.DrawTexAs4G(UIUtil.SafeXPos(480,-20),368,"btnNextHelp");
				}
			}
			break;
		default:
			break;
		}
	}
	
	private void _DrawBlinkRect() {
		// Shown during odd half-seconds: 1.2s after the notify gives floor(2.4)=2, so it is
		// hidden, and 1.6s gives 3, so it is shown.
		if((Mathf.FloorToInt((Time.time - m_notifiedTm) * 2) % 2) != 0) {
			UIUtil.DrawTexAs4G(m_rcDst.x - 12,m_rcDst.y - 12,
				m_rcDst.width + 24,m_rcDst.height + 24,"avt_ui_select");
		}
	}
	
	/// <summary>
	/// Fills four rects that cover the 960 by 640 screen minus _rcSrc: a top strip, left, right and
	/// a bottom strip. For _rcSrc (100,200,50,40) that gives (0,0,960,200), (0,200,100,40),
	/// (150,200,810,40) and (0,240,960,400).
	/// </summary>
	private void _MakeInverseRects(Rect[] _rcDst,Rect _rcSrc) {
		_rcDst[0] = new Rect(0 , 0 , 960,_rcSrc.y);
		_rcDst[1] = new Rect(0,_rcSrc.y , _rcSrc.x , _rcSrc.height);
		_rcDst[2] = new Rect(_rcSrc.x+_rcSrc.width , _rcSrc.y , 960 - (_rcSrc.x + _rcSrc.width) , _rcSrc.height);
		_rcDst[3] = new Rect(0 , _rcSrc.y + _rcSrc.height , 960 , 640 - (_rcSrc.y + _rcSrc.height) );
	}
	
	private void _InitRectFocusAni(bool _fadeIn) {
		// Starting from a full-screen hole leaves every mask rect zero-sized until the next
		// _Update recomputes them.
		_MakeInverseRects(m_rcDraw,new Rect( 0 , 0 , 960 , 640 ));
		m_rectAniTm = (float)RECT_ANI_TM;
		m_fadeIn = _fadeIn;
	}
	
	private void _QueueNotify(float _tm,GuideNotify _nty,string _param) {
		m_ntyQueue.Add(new NotifyElement(_nty,_tm,_param));	
	}
	
	private void _Update() {
		// Repeated calls within one frame return here, so queue timers and the mask animation
		// advance only once per frame.
		if(m_frameCnt == Time.frameCount)
			return;
		
		m_frameCnt = Time.frameCount;
		
		int i=0;
		// At most one queued notify fires per frame; the break also skips decrementing later
		// entries that frame.
		for(i=0;i<m_ntyQueue.length;++i){
			NotifyElement ne = m_ntyQueue[i] as NotifyElement;
			ne.tm -= Time.deltaTime;
			if(ne.tm < 0){
				_Notify(ne.nty,ne.param);
				m_ntyQueue.RemoveAt(i);
				break;
			}
		}
		
		
		if(m_rectAniTm > 0){
			m_rectAniTm -= Time.deltaTime;
			if(m_rectAniTm < 0){
				m_rectAniTm = 0;
			}
			
			float at = Util.Smooth((RECT_ANI_TM - m_rectAniTm) / RECT_ANI_TM);

			// Fade-in moves the hole from the full screen to m_rcDst, and fade-out runs it back.
			// With tm 0.5 and m_rcDst (100,200,50,40), the hole spans x 50 to 555 and y 100 to
			// 440.
			float tm = !m_fadeIn ? 1 - at : at;

			float x = Mathf.Lerp(0,m_rcDst.x,tm);
			float y = Mathf.Lerp(0,m_rcDst.y,tm);
			float x2 = Mathf.Lerp(960,m_rcDst.x + m_rcDst.width,tm);
			float y2 = Mathf.Lerp(640,m_rcDst.y + m_rcDst.height,tm);
			
			Rect rc = new Rect(x,y,
				x2 - x,y2 - y);
			_MakeInverseRects(m_rcDraw,rc);
		}
	}
	
	private void _Notify(GuideNotify _nty,string _param) {
		// A notify already handled since _Init is ignored, so each step runs once; a rejected
		// completion returns before it is recorded and can be sent again.
		if(m_didGuides.ContainsKey(_nty))
			return;
		
		switch(_nty){
		case GuideNotify.Dir:
			m_rcDst = new Rect(12,368,UIUtil.SafeXPos(0,114),154);
			_MakeInverseRects(m_rcInput,m_rcDst);
			_InitRectFocusAni(true);
			scnScript.Pause(true);
			break;
		case GuideNotify.Dired:
			// A completion is accepted only while its step is showing.
			if(m_state != GuideNotify.Dir)
				return;
			scnScript.Pause(false);
			_InitRectFocusAni(false);
			_QueueNotify(1,GuideNotify.Jump,string.Empty);
			break;
		case GuideNotify.Jump:
			m_rcDst = new Rect((float)680,(float)490,UIUtil.SafeXPos(0,138),(float)138);
			_MakeInverseRects(m_rcInput,m_rcDst);
			_InitRectFocusAni(true);
			scnScript.Pause(true);
			break;
		case GuideNotify.Jumped:
			if(m_state != GuideNotify.Jump)
				return;
			scnScript.Pause(false);
			_InitRectFocusAni(false);
			_QueueNotify(1,GuideNotify.Sandglass,string.Empty);
			break;
		case GuideNotify.Sandglass:
			m_rcDst = new Rect(UIUtil.SafeXPos(0,217),524,UIUtil.SafeXPos(0,106),106);
			// Gives one item if the player has none, so the highlighted button can be used; the
			// food and chilli steps do the same.
			if(GD.nSandgls == 0) { GD.nSandgls = 1; }
			_MakeInverseRects(m_rcInput,m_rcDst);
			_InitRectFocusAni(true);
			scnScript.Pause(true);
			break;
		case GuideNotify.Sandglassed:
			if(m_state != GuideNotify.Sandglass)
				return;
			scnScript.Pause(false);
			_InitRectFocusAni(false);
			break;
		case GuideNotify.Collided:
			// A collision only schedules the food step 1.5s later, and the state still becomes
			// Collided in the meantime.
			_QueueNotify(1.5f,GuideNotify.Food,string.Empty);
			break;
		case GuideNotify.Food:
			m_rcDst = new Rect(UIUtil.SafeXPos(0,111),524,UIUtil.SafeXPos(0,106),106);
			if(GD.nFoods == 0) { GD.nFoods = 1; }
			_MakeInverseRects(m_rcInput,m_rcDst);
			_InitRectFocusAni(true);
			scnScript.Pause(true);
			break;
		case GuideNotify.Fooded:
			if(m_state != GuideNotify.Food)
				return;
			scnScript.Pause(false);
			_InitRectFocusAni(false);
			_QueueNotify(1,GuideNotify.Chilli,string.Empty);
			break;
		case GuideNotify.Chilli:
			m_rcDst = new Rect(UIUtil.SafeXPos(0,5),524,UIUtil.SafeXPos(0,106),106);
			if(GD.nChillis == 0) { GD.nChillis = 1; }
			_MakeInverseRects(m_rcInput,m_rcDst);
			_InitRectFocusAni(true);
			scnScript.Pause(true);
			break;
		case GuideNotify.Chillied:
			if(m_state != GuideNotify.Chilli)
				return;
			_InitRectFocusAni(false);
			_QueueNotify(1,GuideNotify.Help1,string.Empty);
			scnScript.Pause(false);
			break;
		case GuideNotify.Help1:
			// A 1 by 1 target at the layout centre leaves the mask covering almost all input.
			m_rcDst = new Rect(480,320,1,1);
			_MakeInverseRects(m_rcInput,m_rcDst);
			_InitRectFocusAni(true);
			scnScript.Pause(true);
			break;
		case GuideNotify.Help2:
			break;
		case GuideNotify.None:
			scnScript.Pause(false);
			_InitRectFocusAni(false);
			scnScript.Pause(false);
			break;
		}
		
		// Stamps the time that drives the delays in _DrawGuide and records the step as done.
		m_notifiedTm = Time.time;
		m_didGuides[_nty] = "1";
		m_state = _nty;
		
	}
	
}
