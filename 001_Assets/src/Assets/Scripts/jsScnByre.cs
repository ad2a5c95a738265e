/*
 * Runs an item-picking screen. Start loads textures, finds the pfXOX model and opens the Suit
 * section. Update lets a drag inside PICK_RECT spin that model. OnGUI draws the help panel, five
 * section buttons and the scrollable item strip, and in DlgBuy state a dialog whose Buy button
 * moves on to scnStore. SectionButtonClicked swaps m_items and m_curSel, re-initialises the shared
 * UIPuller and reapplies gear to the model. DrawHelp and DrawItems index m_items[m_curSel], so a
 * section must be chosen before the first OnGUI; outside the None state the drag and every button
 * behind the dialog are disabled.
 */
using UnityEngine;

[System.Serializable]
public class jsScnByre : Scene {
	
	[System.Serializable]
	public enum ScnByreState { None, DlgBuy, }
	
	[HideInInspector]	public string 		m_Sect = string.Empty;
	[HideInInspector]	public GameObject 	m_xox;
	[HideInInspector]	public Texture2D	m_txImgset1;
	[HideInInspector]	public Texture2D	m_txNumbers;

	/* private data */
	private ScnByreState  m_screenState = ScnByreState.None;
	
	
	/// <summary>
	/// Number of item slots visible across ITEMS_RECT; with a width of 608 each slot is 152 wide.
	/// </summary>
	private int  ITEM_CNT = 4;
	private Rect ITEMS_RECT = new Rect(20, 430, 608, 220);
	private Rect PICK_RECT = new Rect(270, 100, 420, 300);
		
	private AudioSource m_bgm;
	
	private ItemBase[] m_items;
	private UIPuller m_uiPuller;
	
	/// <summary>
	/// Set when a touch is reported inside PICK_RECT and cleared on release; while set, horizontal
	/// drag rotates the model.
	/// </summary>
	private bool  m_pickedXOX;
	/// <summary>
	/// Stays -1 until SectionButtonClicked finds a matching name; after that it is the index of the
	/// highlighted item in m_items.
	/// </summary>
	private int   m_curSel = -1;
	
	public override void Awake(){
		// With GUILayout off, OnGUI here may use only fixed-rect GUI calls.
		useGUILayout = false;
		System.GC.Collect();
	}
	
	public override void Start () {
		base.Start();
		GD.bPause = false;
		GameObject theFloor = GameObject.Find("Plane");
		// Stretches only the floor's x scale, by the ratio of UIUtil.IPHONE_SCR_CX to
		// UIUtil.SCR_CX, and keeps y and z.
		float fScaleX = theFloor.transform.localScale.x * (UIUtil.IPHONE_SCR_CX / UIUtil.SCR_CX);
		Vector3 floorScale = theFloor.transform.localScale;
		floorScale.x = fScaleX;
		theFloor.transform.localScale = floorScale;
		
		m_txImgset1 = Resources.Load("Textures/UI/" + GD.Lang() + "is01", typeof(Texture2D)) as Texture2D;
		m_txNumbers = Resources.Load("Textures/UI/" + "isNumbers", typeof(Texture2D)) as Texture2D;
		
		m_uiPuller = new UIPuller();
		m_xox = GameObject.Find("pfXOX");
		
		// Opening on Suit sets m_items and m_curSel before the first OnGUI, which indexes them
		// straight away.
		SectionButtonClicked("Suit", MD.suits, GD.gear.GetSuit());
		
		m_bgm = GameObject.Find("Main Camera").GetComponent( typeof(AudioSource) ) as AudioSource;
		m_bgm.ignoreListenerVolume = true;
		// Music is started through the message queue rather than here, and msgPlayBG plays it only
		// when music is on in the settings.
		m_msgQueue.Add(new MsgElement(2, gameObject, "msgPlayBG", string.Empty) );		
	}

	public virtual void msgPlayBG(string param){ if(GameSetting.bMusicOn) m_bgm.Play(); }
	
	/* Update */
	public override void Update(){
		base.Update();
		
		m_uiPuller.Update();
		
		if(m_screenState == ScnByreState.None){
			// from ScnRace start
			if(Toucher.IsTouched() && PICK_RECT.Contains(Toucher.GetPos()) ) m_pickedXOX = true;
			else if(Toucher.IsUntouched()) m_pickedXOX = false;
			// Turns the model's parent about its negative up axis by 0.3 degrees per unit of
			// horizontal drag, so a 100-unit drag turns it 30 degrees.
			if(m_pickedXOX) m_xox.transform.parent.Rotate(-(Vector3.up) * Toucher.GetDelta().x * 0.3f);
		}
	}


	public virtual void DrawHelp(){
		UIUtil.DrawTexAs4G(680, 10, m_txImgset1, new Rect(585, 264, 256, 144));
		UIUtil.DrawTexAs4G(680, 140, m_txImgset1, new Rect(782, 180, 90, 74));
		m_items[m_curSel].DrawHelp(this);
	}
	
	public virtual void ShowBuyDlg(){ m_screenState = ScnByreState.DlgBuy; }
	
	public override void OnGUI(){
		// Computed once per call so that every control below is disabled while the buy dialog is
		// showing.
		bool isInCtrl = m_screenState == ScnByreState.None;
		DrawHelp();
		UIUtil.DrawHorzScalableFrameAs4G(-70, 420, 1100, 250, m_txImgset1, new Rect(658, 3, 60, 251));
		
		if(UIUtil.ButtonAs4G(700, 320, GD.Lang() + "btnBack",  GD.Lang() + "btnBackD", isInCtrl) ){
			GD.gear.GetBackOldGear();
			GD.Save();
			Util.PlaySound("sfxBtnDown");
			LoadLevel("scnStation");
		}
		
		// The Tool section always opens on "001_Chilli", while each avatar section opens on the
		// item returned by the matching GD.gear getter.
		if(UIUtil.ButtonAs4G(774, 236, GD.Lang() + ((m_Sect=="Tool") ? "btnItemD" : "btnItem"), "", isInCtrl) ){ 
			Util.PlaySound("sfxBtnDown");
			SectionButtonClicked("Tool", MD.tools, "001_Chilli");
		}
		
		if(UIUtil.ButtonAs4G(70, 14,  GD.Lang() + ((m_Sect=="Horn") ? "btnAvtHornD" : "btnAvtHorn"), "", isInCtrl)){
			Util.PlaySound("sfxBtnDown");
			SectionButtonClicked("Horn", MD.horns, GD.gear.GetOldHorn());
		}
		if(UIUtil.ButtonAs4G(70, 114, GD.Lang() + ((m_Sect=="Suit") ? "btnAvtSuitD" : "btnAvtSuit"), "", isInCtrl)){
			Util.PlaySound("sfxBtnDown");
			SectionButtonClicked("Suit", MD.suits, GD.gear.GetOldSuit());
		}
		if(UIUtil.ButtonAs4G(70, 214, GD.Lang() + ((m_Sect=="Tail") ? "btnAvtTailD" : "btnAvtTail"), "", isInCtrl)){ 
			Util.PlaySound("sfxBtnDown");
			SectionButtonClicked("Tail", MD.tails, GD.gear.GetOldTail());
		}
		if(UIUtil.ButtonAs4G(70, 314, GD.Lang() + ((m_Sect=="Hoof") ? "btnAvtHoofD" : "btnAvtHoof"), "", isInCtrl)){ 
			Util.PlaySound("sfxBtnDown");
			SectionButtonClicked("Hoof", MD.hoofs, GD.gear.GetOldHoof());
		}
		
		DrawItems(isInCtrl);

		// Drawn last so that the dialog sits over the strip and the buttons.
		if(m_screenState == ScnByreState.DlgBuy) ShowDlgForBuy();
	}

	
	public virtual void ShowDlgForBuy(){
		jsScnByre _this = this;
		UIUtil.DrawHorzScalableFrameAs4G(196, 130, 588, 390,  m_txImgset1, new Rect(658, 3, 60, 251)); 
		UIUtil.DrawTexAs4G(392, 148, m_txImgset1, new Rect(286, 684, 178, 50));
		
		UIUtil.DrawTexAs4G(300, 240, GD.Lang() + "msgIntroShop");
		
		if(UIUtil.ButtonAs4G(226, 406,  GD.Lang() + "btnBack",  GD.Lang() + "btnBackD" ) ){
			Util.PlaySound("sfxBtnDown");
			m_screenState = ScnByreState.None;
		}
		if(UIUtil.ButtonAs4G(580, 406,  GD.Lang() + "btnBuy",  GD.Lang() + "btnBuyD")){
			Util.PlaySound("sfxBtnDown");
			_this.LoadStore();
		}		
	}
	
	public virtual void SectionButtonClicked(string _section, ItemBase[] _icons, string _selItem){
		m_Sect = _section;				
		 
		m_items = _icons;
		// Linear search by name; if no name matches, m_curSel keeps its previous value.
		for(var i=0; i<m_items.Length; i++){ if(m_items[i].name == _selItem){ m_curSel = i; break;} }
			
		// UIPuller receives the strip rect, the visible slot count, the total item count and the
		// selected index.
		m_uiPuller.Init(ITEMS_RECT, ITEM_CNT, m_items.Length, m_curSel);
		
		// Gear is restored and then reapplied to the model on every section switch, including the
		// first call from Start.
		GD.gear.GetBackOldGear();
		GD.gear.Apply(m_xox);
	}
	
		
	public virtual void DrawItems(bool _enable){
		if(m_Sect == string.Empty) return;
		
		m_uiPuller.Enable(_enable);
				
		int i = 0;
		float fX = 0;
		float fBtnSpace = ITEMS_RECT.width/ITEM_CNT;
		float fBtnSize = 128;
		
		// Slot index nearest the strip's left edge; for example, a scroll offset of 310 gives
		// 310/152 ≈ 2.04, which rounds to 2.
		int curResideLeftmost = Mathf.RoundToInt( m_uiPuller.GetCamConerPos() / fBtnSpace );
		int jStart = Mathf.Max(0, curResideLeftmost-1);
		// One extra slot on each side is drawn so that buttons partly in view are shown while
		// scrolling; with leftmost 2 this covers 1 to 7, capped at the last item.
		int jEnd   = Mathf.Min( curResideLeftmost+ITEM_CNT+1, m_items.Length-1 );
		
		GUI.BeginGroup( UIUtil.ConvertAs4G(ITEMS_RECT) );
		for(i = jStart; i <= jEnd; i++ ){
			// The 128-wide button is centred in its 152-wide slot by a 12-unit offset; for item 3
			// at offset 310, fX = 456 − 310 + 12 = 158.
			fX = fBtnSpace*i - m_uiPuller.GetCamConerPos() + (fBtnSpace-fBtnSize)/2;
	
			ItemBase item = m_items[i];			
			// Clicks are ignored while the strip is still moving.
			if( item.DrawItemButton(fX, m_curSel==i, this, !m_uiPuller.IsMoving() && _enable) ) m_curSel = i;
		}
	
		// Draw Dots
		float iDotSize = 8;
		float iDotMarginSize = 27;
		
		// presentable indices are rare as ITEM_COUNT
		int nPresCnt = m_items.Length - ITEM_CNT + 1;
		// For 7 items this gives 4 dots spanning 35·3 − 8 = 97 units, started at (608 − 97)/2 =
		// 255.5 so that the row is centred.
		float fDotSum = (iDotMarginSize+iDotSize)*(m_items.Length-ITEM_CNT) - iDotSize;
		float fDotSumOffset = (ITEMS_RECT.width-fDotSum)/2;
		
		for(i = 0; i < nPresCnt ; i++){
			fX = fDotSumOffset + i*(iDotMarginSize+iDotSize) ;
			// The dot whose index matches the leftmost visible slot gets the highlighted image.
			if(i == curResideLeftmost)	 UIUtil.DrawTexAs4G(fX, 174, m_txImgset1, new Rect(37,449, iDotMarginSize, iDotMarginSize));
			else  UIUtil.DrawTexAs4G(fX, 174, m_txImgset1, new Rect(4, 449, iDotMarginSize, iDotMarginSize));
		}	
		GUI.EndGroup();

		// The first PrintInteger result (at 0,0 with −1) is used only as a width, so the coin icon
		// and the amount can be centred around x 780.
		int iInitLen = UIUtil.PrintInteger(0, 0, GD.nMoney, 4, -1);
		UIUtil.DrawTexAs4G(780-iInitLen/2-70, 450, m_txImgset1, new Rect(795,6,63,63));
		int iLen = UIUtil.PrintInteger(780-iInitLen/2, 456, GD.nMoney, 4);
		
		UIUtil.DrawHorzFrameAs4G(670, 538, 240, 86, m_txImgset1, new Rect(847, 71, 64, 100));
		
		//btnBuy btnBuyDn
		m_items[m_curSel].DrawBuyButton(this, _enable);
	}
	
	private void LoadStore(){
		GD.gear.GetBackOldGear();
		GD.Save();
		// Gear is restored and saved, then the flag is set before LoadLevel switches to scnStore.
		GD.isFromByreToStore = true;
		LoadLevel("scnStore");
	}
}
