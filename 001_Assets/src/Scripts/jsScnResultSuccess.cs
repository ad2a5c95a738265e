/*
 * Plays the post-race result screen. Update runs a timed state machine that counts the mu-tong,
 * cock and pig totals up one by one to the values in GD, then reveals the total score and finally
 * a trophy. OnGUI draws each section once m_state has reached it, so sections appear in enum
 * order. After a delay it enables Replay and Back, and on every third play it may show a review
 * prompt that disables those buttons until dismissed. Start calls GD.UpdateRecords before anything
 * is drawn.
 */
using UnityEngine;
using System;


[Serializable]
public class jsScnResultSuccess : Scene
{
	private Texture2D m_txImgset1;
	private Texture2D m_txNumbers;
	private TxAnimator m_aniTxTrophyEff;
	
	public enum ScreenState
	{
		SCREEN,
		MSG_REVIEW
	}
	
	private ScreenState m_screenState = ScreenState.SCREEN;
	private bool	m_bShowedReveiwDlg = false;
	
	public enum ResultState
	{
		NONE,
		CNT_TONG,
		CNT_COCK,
		CNT_PIG,
		SHOW_TOTALSCORE,
		SHOW_TROPHY,
		END,
	}

	/// <summary>
	/// m_nextState is the state to enter once m_sleepTm runs out; Update copies it into m_state,
	/// and OnGUI reads only m_state.
	/// </summary>
	ResultState m_state = ResultState.NONE;
	ResultState m_nextState = ResultState.NONE;
	/// <summary>
	/// Seconds left before the state machine advances; while positive, Update only counts it down.
	/// </summary>
	float m_sleepTm = 0;
	
	public int m_nMuTongCnt;
	public int m_nCockCnt;
	public int m_nPigCnt;

	public jsScnResultSuccess() 
	{
	}

	public override void Awake() 
	{
		useGUILayout = false;
	}
	
	public override void Start()
	{
		base.Start();
		
		GD.UpdateRecords();
		m_txImgset1 = (Texture2D)Resources.Load("Textures/UI/" + GD.Lang() + "is01", typeof(Texture2D));	
		m_txNumbers = (Texture2D)Resources.Load("Textures/UI/isNumbers", typeof(Texture2D));	
		
		m_aniTxTrophyEff = new TxAnimator("UI/aniLight_", 15, 1.5f, false);
		m_aniTxTrophyEff.SetPos(720, 26);
	}
	
	/// <summary>
	/// Schedules a state change rather than applying it, so the current state stays on screen for
	/// _sleepTm seconds.
	/// </summary>
	public virtual void GoNextState(float _sleepTm, ResultState _state)
	{
		m_nextState = _state;
		m_sleepTm = _sleepTm;
	}
	
	// Update is called once per frame
	public override void Update()
	{
		base.Update();		
		
		m_aniTxTrophyEff.Update();
		
		if (m_sleepTm > 0)
		{
			m_sleepTm -= Time.deltaTime;
			return;
		}
		
		// END has no case, so once reached it is re-entered every frame and nothing further
		// happens.
		m_state = m_nextState;
		switch(m_state)
		{
		case ResultState.NONE:
			GoNextState(0.5f, ResultState.CNT_TONG);
			break;
			
		case ResultState.CNT_TONG:
			Util.PlaySound("sfxCount", false, 0.5f);
			if (m_nMuTongCnt >= GD.nMuTongCnt)
				GoNextState(1.5f, ResultState.CNT_COCK);
			else
			{
				// The tick delay is 1/N seconds, capped at 0.05. With N = 40 each step waits 0.025
				// s, about 1 s in all; with N = 5 it waits 0.05 s. Max(1, N) avoids dividing by
				// zero. m_nextState is unchanged, so the same state repeats on the next tick.
				m_sleepTm = Mathf.Min(0.05f, 1.0f / Mathf.Max(1, GD.nMuTongCnt));
				m_nMuTongCnt++;
			}
			break;
			
		case ResultState.CNT_COCK:
			Util.PlaySound("sfxCount", false, 0.5f);
			if (m_nCockCnt >= GD.nCockCnt)
				GoNextState(1.5f, ResultState.CNT_PIG);
			else
			{
				m_sleepTm = Mathf.Min(0.05f, 1.0f / Mathf.Max(1, GD.nCockCnt));
				m_nCockCnt++;
			}
			break;
			
		case ResultState.CNT_PIG:
			Util.PlaySound("sfxCount", false, 0.5f);
			if (m_nPigCnt >= GD.nPigCnt)
				GoNextState(1.5f, ResultState.SHOW_TOTALSCORE);
			else
			{
				m_sleepTm = Mathf.Min(0.05f, 1.0f / Mathf.Max(1, GD.nPigCnt));
				m_nPigCnt++;
			}
			break;
			
		case ResultState.SHOW_TOTALSCORE:
			Util.PlaySound("sfxTotalMarkBalloon", false, 0.3f);
			GoNextState(3.0f, ResultState.SHOW_TROPHY);
			break;
			
		case ResultState.SHOW_TROPHY:
			// Trophy sound and light effect play only when GD.GetRank() is positive; rank 0 goes
			// straight to END.
			if (GD.GetRank() > 0)
			{
				Util.PlaySound("sfxTrophy", false, 1.0f);
				m_aniTxTrophyEff.Play();
			}
			GoNextState(0, ResultState.END);
			break;
		}
	}
	
	public override void OnGUI()
	{
		// While the review dialog is open, Replay and Back are drawn disabled.
		bool bActionBtnEnabled = (m_screenState != ScreenState.MSG_REVIEW);
	
		UIUtil.DrawBGTexAs4G("bg01");
			
		// screen box
		UIUtil.DrawHorzScalableFrameAs4G(40, 26, 890, 512, m_txImgset1, new Rect(512, 0, 64, 500));
		
		// marks
		UIUtil.DrawTexAs4G(56, 70, m_txImgset1, new Rect(795, 6, 63, 63));		
		UIUtil.PrintInteger(125, 76, GD.nMoney);
		// These >= checks depend on the enum order NONE, CNT_TONG, CNT_COCK, CNT_PIG,
		// SHOW_TOTALSCORE, SHOW_TROPHY, END. Once counting starts, earlier sections stay visible.
		if (m_state >= ResultState.CNT_TONG)
		{
			// MutongMark
			UIUtil.DrawTexAs4G(192, 160, m_txImgset1, new Rect(86, 110, 98, 122));	
			UIUtil.DrawTexAs4G(330, 200, m_txNumbers, new Rect(437, 206, 42, 60));	
			UIUtil.PrintInteger(418, 200, m_nMuTongCnt);
			UIUtil.DrawTexAs4G(546, 200, m_txNumbers, new Rect(390, 206, 44, 60));
			// The right column shows the current count times GD's rate, so it rises along with the
			// count.
			UIUtil.PrintInteger(640, 200, GD.MARK_RATE_MUTONG * m_nMuTongCnt);
		}
		
		if (m_state >= ResultState.CNT_COCK)
		{
			// CockMark
			UIUtil.DrawTexAs4G(178, 270, m_txImgset1, new Rect(194, 114, 113, 114));		
			UIUtil.DrawTexAs4G(330, 310, m_txNumbers, new Rect(437, 206, 42, 60));	
			UIUtil.PrintInteger(418, 310, m_nCockCnt);
			UIUtil.DrawTexAs4G(546, 310, m_txNumbers, new Rect(390, 206, 44, 60));
			UIUtil.PrintInteger(640, 310, GD.MARK_RATE_COCK * m_nCockCnt);
		}
		
		if (m_state >= ResultState.CNT_PIG)
		{
			// PigMark
			UIUtil.DrawTexAs4G(182, 400, m_txImgset1, new Rect(360, 7, 115, 103));
			UIUtil.DrawTexAs4G(330, 420, m_txNumbers, new Rect(437, 206, 42, 60));	
			UIUtil.PrintInteger(418, 420, m_nPigCnt);
			UIUtil.DrawTexAs4G(546, 420, m_txNumbers, new Rect(390, 206, 44, 60));
			UIUtil.PrintInteger(640, 420, GD.MARK_RATE_PIG * m_nPigCnt);
		}
			
		if (m_state >= ResultState.SHOW_TOTALSCORE)
		{
			// TotalScore
			int	nLen = 1;
			// nLen is the number of decimal digits, e.g. 1234 gives floor(3.09 + 1) = 4; zero or
			// negative scores keep 1.
			if (GD.nCurrScore > 0)
				nLen = (int)(Mathf.Log10((float)GD.nCurrScore) + 1);
			// For scores under four digits an extra piece of the image set is drawn behind the
			// number.
			if (nLen < 4)
				UIUtil.DrawTexAs4G(320, 0, 360, 192, m_txImgset1, new	Rect(80, 244, 180, 96));
			// Centres the number on x = 480 with a 54-unit digit width: four digits start at 480 -
			// 4*54/2 = 372.
			UIUtil.PrintInteger((int)(480 - nLen * 54 / 2), 46, GD.nCurrScore);
		}
		
		if (m_state >= ResultState.SHOW_TROPHY)
		{
			Rect[] rcTrophies = 
			{			
				new Rect(421, 358, 88, 110), 
				new Rect(367, 237, 88, 110),
				new Rect(273, 237, 88, 110) 
			};

			int	nRank = GD.GetRank();
			if (nRank > 0)
			{
				// Rank n selects rcTrophies[n - 1], so rank 1 uses the first rectangle.
				UIUtil.DrawTexAs4G(779, 44, m_txImgset1, rcTrophies[nRank - 1]);
				m_aniTxTrophyEff.OnGUI();
			}
		}
		
		// Replay btn
		if (UnityEngine.Time.timeSinceLevelLoad > 3 && UIUtil.ButtonAs4G(680, 530, GD.Lang() + "btnReplay", GD.Lang() + "btnReplayD", bActionBtnEnabled))
		{
			Util.PlaySound("sfxBtnDown", false);
			// Replay keeps continue mode only if GD.bPursuer is set; the scene name pads the level
			// to two digits, e.g. level 3 loads scnRace03.
			GD.bContinueMode = GD.bPursuer;
			LoadLevelByLoadingScreen("scnRace" + GD.nCurLevel.ToString("D2"), 1.5f);
		}
					
		// Back btn
		if (UnityEngine.Time.timeSinceLevelLoad > 3 && UIUtil.ButtonAs4G(40, 530, GD.Lang() + "btnBack", GD.Lang() + "btnBackD", bActionBtnEnabled))
		{
			Util.PlaySound("sfxBtnDown", false);
			LoadLevel("scnStation");
		}
		
		// The prompt opens at most once per scene, after 2 s, if the player has not reviewed and
		// the play count is a positive multiple of 3 (3, 6, 9 and so on).
		if (UnityEngine.Time.timeSinceLevelLoad > 2 && GD.bReviewed != true && m_bShowedReveiwDlg != true && GD.nPlayCnt > 0 && GD.nPlayCnt % 3 == 0)
		{
			m_screenState = ScreenState.MSG_REVIEW;
			m_bShowedReveiwDlg = true;
		}
		
		if (m_screenState == ScreenState.MSG_REVIEW)
			ShowDlgReview();
	}
	
	/// <summary>
	/// Drawn over the result screen while m_screenState is MSG_REVIEW; either button returns to
	/// SCREEN.
	/// </summary>
	public virtual void ShowDlgReview()
	{
		// call to action
		UIUtil.DrawHorzScalableFrameAs4G(0, 0, 960, 640, m_txImgset1, new Rect(740, 10, 4, 4));
		UIUtil.DrawHorzScalableFrameAs4G(0, 0, 960, 640, m_txImgset1, new Rect(740, 10, 4, 4));
		UIUtil.DrawHorzScalableFrameAs4G(0, 0, 960, 640, m_txImgset1, new Rect(740, 10, 4, 4));
		UIUtil.DrawHorzScalableFrameAs4G(0, 0, 960, 640, m_txImgset1, new Rect(740, 10, 4, 4));

		UIUtil.DrawHorzScalableFrameAs4G(196, 80, 588, 490, m_txImgset1, new Rect(658, 3, 60, 251));
		
		UIUtil.DrawTexAs4G(UIUtil.SafeXPos(495, -89), 98, m_txImgset1, new Rect(286, 684, 178, 50));
		UIUtil.DrawTexAs4G(UIUtil.SafeXPos(495, -240), 170, GD.Lang() + "msgReview");
		UIUtil.DrawHorzScalableFrameAs4G(346, 380, 300, 70, m_txImgset1, new Rect(782, 71, 64, 100));
		if (UIUtil.ButtonAs4G(UIUtil.SafeXPos(495, -126), 390, GD.Lang() + "btnReview", GD.Lang() + "btnReviewD"))
		{
			Util.PlaySound("sfxBtnDown", false);
			m_screenState = ScreenState.SCREEN;
			
			// reviewed = 1
			GD.bReviewed = true;
			// Saving right away means the prompt is not offered again in later scenes.
			GD.Save();
			
			// open reivew page
			Application.OpenURL("itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=YOUR_APP_ID");	
		}
		
		UIUtil.DrawHorzScalableFrameAs4G(346, 470, 300, 70, m_txImgset1, new Rect(782, 71, 64, 100));
		if (UIUtil.ButtonAs4G(UIUtil.SafeXPos(495, -126), 480, GD.Lang() + "btnUnreview", GD.Lang() + "btnUnreviewD"))
		{
			Util.PlaySound("sfxBtnDown", false);
			// Declining does not set GD.bReviewed, so the prompt can return on a later third play.
			m_screenState = ScreenState.SCREEN;
		}
	}
}
