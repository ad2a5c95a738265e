/*
 * Store scene that lists purchasable items, starts in-app purchases and restores, and applies
 * granted rewards to the saved game data in GD. The static members register every product ID with
 * IAPHelper once. The instance members run the screen: OnGUI draws the panels and buttons, and
 * drawItems draws the scrolling list and starts a purchase on a tap. Update then polls IAPHelper
 * each frame until the pending purchase or restore succeeds, fails or times out. The pending state
 * lives in m_waitingItemType and m_waitingRestore, and both drawing and polling read it.
 */
using System;
using System.Linq;
using Boo.Lang.Runtime;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class jsScnStore : Scene
{
	[NonSerialized]
	public static string FOOD_BID = "com.beldanix.crazyox.itmset.food", CHILLI_BID = "com.beldanix.crazyox.itmset.chilli", SANDGLASS_BID = "com.beldanix.crazyox.itmset.sandglass";
	[NonSerialized]
	private static bool ms_initedPurchaseItemModule;
	/// <summary>
	/// The first StoreItem argument is the type that drawItems checks. Type 0 entries get a
	/// bought/unbought badge and are the ones that set permanent GD flags. Type 1 entries (Small,
	/// Medium, Many) add money in Update.
	/// </summary>
	[NonSerialized]
	public static StoreItem[] items = new StoreItem[]{new StoreItem(1, ItemID.Small, "siIcon00", "com.beldanix.crazyox.small", "siTitle00", "siTip00", "btnCash09"), new StoreItem(1, ItemID.Medium, "siIcon01", "com.beldanix.crazyox.medium", "siTitle01", "siTip01", "btnCash49"), new StoreItem(1, ItemID.Many, "siIcon02", "com.beldanix.crazyox.many", "siTitle02", "siTip02", "btnCash99"), new StoreItem(0, ItemID.MagicTimer, "siIcon04", "com.beldanix.crazyox.perma.magictimer", "siTitle04", "siTip04", "btnCash09"), new StoreItem(0, ItemID.Macrobian, "siIcon05", "com.beldanix.crazyox.perma.macrobian", "siTitle05", "siTip05", "btnCash09"), new StoreItem(0, ItemID.MoneySucker, "siIcon03", "com.beldanix.crazyox.perma.moneysucker", "siTitle03", "siTip03", "btnCash19"), new StoreItem(0, ItemID.Pursuer, "siIcon06", "com.beldanix.crazyox.perma.pursuer", "siTitle06", "siTip06", "btnCash19")};
	/// <summary>
	/// Visible list area. Its height 540 divided by ITEM_CNT_INPAGE 3 gives 180 pixels per row.
	/// </summary>
	private Rect ITEMS_RECT = new Rect((float)330, (float)80, (float)610, (float)540);
	private int ITEM_CNT_INPAGE = 3;
	private Texture2D m_txImgset1;
	private Texture2D m_txNumbers;
	private AudioSource m_bgm;
	private UIPuller m_uiPuller;
	private bool m_canPurchase;
	/// <summary>
	/// None means no purchase is pending. Otherwise it holds the item whose price is drawn with the
	/// "D" suffix.
	/// </summary>
	private ItemID m_waitingItemType = ItemID.None;
	/// <summary>
	/// Countdown in seconds for the connection-failed message. When it reaches zero, Update clears
	/// both pending flags, which closes the overlay.
	/// </summary>
	private float m_fBuyFaildMsgTm;
	private bool m_waitingRestore;
	/// <summary>
	/// Joins the three item-set IDs and every entry's bundle with "^" into one string, giving
	/// "F^C^S^b0^b1…^b6" for the seven items. Repeat calls return early through the static flag.
	/// </summary>
	public static void Init()
	{
		if (ms_initedPurchaseItemModule)
		{
			return;
		}
		ms_initedPurchaseItemModule = true;
		string bundles = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(FOOD_BID, "^"), CHILLI_BID), "^"), SANDGLASS_BID);
		int i = 0;
		for (int len_items = items.Length; i < len_items; i++)
		{
			bundles = RuntimeServices.op_Addition(bundles, RuntimeServices.op_Addition("^", items[i].bundle));
		}
		IAPHelper.Init(bundles);
	}

	public static void BuyItemSet(string _item_bid)
	{
		IAPHelper.PurchaseItem(_item_bid);
	}
	public static int GetBuyItemSetState()
	{
		return IAPHelper.GetPurchaseState();
	}
	public static void Deinit()
	{
		IAPHelper.Deinit();
	}

	public override void Awake()
	{
		// With the layout pass off, OnGUI can use only fixed-position GUI calls.
		useGUILayout = false;
		GC.Collect();
	}

	public override void Start()
	{
		base.Start();
		GD.bPause = false;
		m_txImgset1 = (Texture2D)Resources.Load(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Textures/UI/", GD.Lang()), "is01"), typeof(Texture2D));
		m_txNumbers = (Texture2D)Resources.Load("Textures/UI/isNumbers", typeof(Texture2D));
		m_canPurchase = IAPHelper.CanPurchase();
		m_uiPuller = new UIPuller();
		// The puller is given the list rect, rows per page and item count, and provides the scroll
		// offset used by drawItems.
		m_uiPuller.Init(ITEMS_RECT, ITEM_CNT_INPAGE, items.Length, 0, true);
		// The scene needs an object named "Main Camera" with an AudioSource, or this line throws.
		m_bgm = GameObject.Find("Main Camera").GetComponent<AudioSource>();
		m_bgm.ignoreListenerVolume = true;
		if (GameSetting.bMusicOn)
		{
			m_bgm.Play();
		}
	}

	public override void Update()
	{
		base.Update();
		m_uiPuller.Update();
		if (m_fBuyFaildMsgTm > 0)
		{
			// Clamped at zero. For example, 1.5 seconds counts down over about 90 frames at 60
			// fps, then the block below clears the waits once.
			m_fBuyFaildMsgTm = Mathf.Max(0f, m_fBuyFaildMsgTm - Time.deltaTime);
			if (m_fBuyFaildMsgTm <= 0)
			{
				m_waitingItemType = ItemID.None;
				m_waitingRestore = false;
			}
		}
		if (m_waitingItemType != ItemID.None)
		{
			// States 1 and 2 are both treated as success, so the reward is granted once and the
			// wait is cleared in the same frame.
			if (IAPHelper.GetPurchaseState() == 1 || IAPHelper.GetPurchaseState() == 2)
			{
				switch (m_waitingItemType)
				{
				case ItemID.Small:
					GD.nMoney += 500;
					break;
				case ItemID.Medium:
					GD.nMoney += 3500;
					break;
				case ItemID.Many:
					GD.nMoney += 9000;
					break;
				case ItemID.MoneySucker:
					GD.bMoneySucker = true;
					break;
				case ItemID.MagicTimer:
					GD.bMagicTimer = true;
					break;
				case ItemID.Macrobian:
					GD.bMacrobian = true;
					break;
				case ItemID.Pursuer:
					GD.bPursuer = true;
					break;
				}
				Util.PlaySound("sfxCount", false);
				GD.Save();
				m_waitingItemType = ItemID.None;
				// Cancels any failure countdown already running, so the message does not show
				// after a success.
				m_fBuyFaildMsgTm = 0;
			}
			else if (IAPHelper.GetPurchaseState() == -1 || IAPHelper.IsTimeOut())
			{
				// Only starts the countdown if none is running. The failure state persists every
				// frame, so restarting it would keep the overlay open forever.
				if (m_fBuyFaildMsgTm <= 0)
				{
					m_fBuyFaildMsgTm = 1.5f;
				}
			}
		}
		else if (m_waitingRestore)
		{
			if (IAPHelper.GetRestoreState() == 1)
			{
				Util.PlaySound("sfxCount", false);
				// Setting bRestored makes OnGUI hide the restore button from now on.
				GD.bRestored = true;
				RestoreItems();
				GD.Save();
				m_waitingRestore = false;
				m_fBuyFaildMsgTm = 0;
			}
			else if (IAPHelper.GetRestoreState() == -1 || IAPHelper.IsTimeOut())
			{
				if (m_fBuyFaildMsgTm <= 0)
				{
					m_fBuyFaildMsgTm = 1.5f;
				}
			}
		}
	}
	/// <summary>
	/// Marks a permanent item owned when its bundle appears in the restored-ID string. The type 1
	/// money items match no case here, so restoring never grants money.
	/// </summary>
	public virtual void RestoreItems()
	{
		string restoredIDs = IAPHelper.GetRestoredIDs();
		int i = 0;
		for (int len_items = items.Length; i < len_items; i++)
		{
			if (restoredIDs.Contains(items[i].bundle))
			{
				switch (items[i].id)
				{
				case ItemID.MoneySucker:
					GD.bMoneySucker = true;
					break;
				case ItemID.MagicTimer:
					GD.bMagicTimer = true;
					break;
				case ItemID.Macrobian:
					GD.bMacrobian = true;
					break;
				case ItemID.Pursuer:
					GD.bPursuer = true;
					break;
				}
			}
		}
	}

	/// <summary>
	/// When _isConneting is true, no purchase buttons are created and every price is drawn with the
	/// "G" suffix.
	/// </summary>
	public virtual void drawItems(bool _isConneting)
	{
		int i = 0;
		float y = 0.0f;
		float h_height = ITEMS_RECT.height / (float)ITEM_CNT_INPAGE;
		// Works out which row sits at the top from the scroll offset, then draws one extra row on
		// each side. For example, offset 400 gives 400/180 ≈ 2.2, so top_i is 2, bg is 1 and ed is
		// min(6, 6) = 6.
		int top_i = Mathf.RoundToInt(m_uiPuller.GetCamConerPos() / h_height);
		int bg = Mathf.Max(top_i - 1, 0), ed = Mathf.Min(top_i + ITEM_CNT_INPAGE + 1, items.Length - 1);
		GUI.BeginGroup(UIUtil.ConvertAs4G(ITEMS_RECT));
		bool canPurchase = !_isConneting;
		if (!_isConneting)
		{
			canPurchase = IAPHelper.CanPurchase();
		}
		for (i = bg; i <= ed; ++i)
		{
			y = h_height * i - m_uiPuller.GetCamConerPos();
			UIUtil.DrawHorzScalableFrameAs4G(0, y + 5, 580, 170, m_txImgset1, new Rect((float)963, (float)3, (float)54, (float)622));
			UIUtil.DrawTexAs4G(8f, y + 26, items[i].icon);
			UIUtil.DrawTexAs4G(156f, y + 34, RuntimeServices.op_Addition(GD.Lang(), items[i].title));
			UIUtil.DrawTexAs4G(150f, y + 94, RuntimeServices.op_Addition(GD.Lang(), items[i].tip));
			UIUtil.DrawHorzFrameAs4G(400, y + 45, 154, 90, m_txImgset1, new Rect((float)847, (float)71, (float)64, (float)100));
			bool bBought = items[i].id == ItemID.MoneySucker&&GD.bMoneySucker||items[i].id == ItemID.MagicTimer&&GD.bMagicTimer||items[i].id == ItemID.Macrobian&&GD.bMacrobian||items[i].id == ItemID.Pursuer&&GD.bPursuer;
			// Taps are ignored while the list is still moving.
			if (!m_uiPuller.IsMoving())
			{
				if (canPurchase && !bBought)
				{
					if (UIUtil.EmptyButtonAs4G(390, y + 40, 170, 100))
					{
						Util.PlaySound("sfxBtnDown", false);
						m_waitingItemType = items[i].id;
						// The purchase only starts here. Update polls for the result and grants
						// the reward.
						IAPHelper.PurchaseItem(items[i].bundle);
					}
				}
			}
			// Chooses the price texture suffix. "D" marks the pending item, "G" marks an item that
			// is unavailable or already owned, and an empty suffix is the normal look.
			string g = null;
			if (m_waitingItemType == items[i].id)
			{
				g = "D";
			}
			else if (!canPurchase)
			{
				g = "G";
			}
			else if (bBought)
			{
				g = "G";
			}
			else
			{
				g = string.Empty;
			}
			UIUtil.DrawTexAs4G(412f, y + 50, RuntimeServices.op_Addition(RuntimeServices.op_Addition(GD.Lang(), items[i].money), g));
			if (items[i].type == 0)
			{
				UIUtil.DrawTexAs4G(4, y + 120, m_txImgset1, bBought ? new Rect((float)74, (float)438, (float)47, (float)47) : new Rect((float)128, (float)438, (float)47, (float)47));
			}
		}
		if (items.Length > ITEM_CNT_INPAGE)
		{
			UIUtil.DrawTexAs4G(584f, 5f, 26f, 530f, m_txImgset1, new Rect((float)963, (float)3, (float)54, (float)622));
			// Scrollbar thumb math. With 7 items, mov is 5 and the thumb is 530/5 = 106 tall. An
			// offset of 720 (180×4) gives ratio 1, so the thumb top is 5 + 424 = 429.
			int mov = items.Length - ITEM_CNT_INPAGE + 1;
			float ratio = m_uiPuller.GetCamConerPos() / (h_height * (float)(mov - 1));
			float sdH = 5 + ratio * (530 - 530f / mov);
			UIUtil.DrawTexAs4G(586f, sdH, 22f, 530f / mov, m_txImgset1, new Rect((float)963, (float)3, (float)54, (float)622));
			if (Mathf.FloorToInt(Time.time) % 2 != 0)
			{
				UIUtil.DrawTexAs4G(586f, sdH, 22f, 530f / mov, m_txImgset1, new Rect((float)963, (float)3, (float)54, (float)622));
			}
		}
		GUI.EndGroup();
	}

	public override void OnGUI()
	{
		UIUtil.DrawBGTexAs4G("bg01");
		UIUtil.DrawHorzScalableFrameAs4G(14, 70, 298, 560, m_txImgset1, new Rect((float)963, (float)3, (float)54, (float)622));
		UIUtil.DrawHorzScalableFrameAs4G(324, 70, 622, 560, m_txImgset1, new Rect((float)963, (float)3, (float)54, (float)622));
		// The screen counts as busy while a purchase or restore is pending or IAPHelper is not yet
		// initialized. Being busy disables the restore and item buttons and shows the overlay.
		bool e = !(m_waitingItemType == ItemID.None) || m_waitingRestore || !IAPHelper.IsInited();
		UIUtil.DrawTexAs4GAtCenterH(-120, 10, m_txImgset1, new Rect((float)3, (float)964, (float)241, (float)52));
		// The returned width plus 70 for the coin icon centers both around x 150. For example,
		// width 80 gives nLength 150, so the icon goes at 75 and the digits at 145.
		int nLength = UIUtil.PrintInteger(0, 0, GD.nMoney, 4, -1) + 70;
		UIUtil.DrawTexAs4G((float)(150 - nLength / 2), 88f, m_txImgset1, new Rect((float)795, (float)6, (float)63, (float)63));
		UIUtil.PrintInteger(150 - nLength / 2 + 70, 94, GD.nMoney, 4, 0);
		UIUtil.DrawHorzFrameAs4G(UIUtil.SafeXPos(162, -133), 520, 266, 96, m_txImgset1, new Rect((float)782, (float)71, (float)64, (float)100));
		if (UIUtil.ButtonAs4G(UIUtil.SafeXPos(162, -108), 520f, RuntimeServices.op_Addition(GD.Lang(), "btnBack"), RuntimeServices.op_Addition(GD.Lang(), "btnBackD")))
		{
			Util.PlaySound("sfxBtnDown", false);
			// Returns to whichever scene opened the store, as recorded in GD.isFromByreToStore.
			if (GD.isFromByreToStore)
			{
				LoadLevelByLoadingScreen("scnByre", 1f);
			}
			else
			{
				LoadLevel("scnStation");
			}
		}
		if (GD.bRestored)
		{
			UIUtil.DrawTexAs4G(UIUtil.SafeXPos(162, -145), 180f, 253f, 314f, m_txImgset1, new Rect((float)0, (float)605, (float)281, (float)348));
		}
		else
		{
			UIUtil.DrawTexAs4G(UIUtil.SafeXPos(162, -90), 186f, 152f, 190f, m_txImgset1, new Rect((float)0, (float)605, (float)281, (float)348));
			UIUtil.DrawHorzFrameAs4G(UIUtil.SafeXPos(162, -133), 405, 266, 96, m_txImgset1, new Rect((float)782, (float)71, (float)64, (float)100));
			if (UIUtil.ButtonAs4G(UIUtil.SafeXPos(162, -128), 405f, RuntimeServices.op_Addition(GD.Lang(), "btnRestore"), RuntimeServices.op_Addition(GD.Lang(), "btnRestoreD"), !e, true))
			{
				Util.PlaySound("sfxBtnDown", false);
				m_waitingRestore = true;
				IAPHelper.RestoreItems();
			}
		}
		drawItems(e);
		if (e)
		{
			UIUtil.DrawHorzScalableFrameAs4G(420, 220, 320, 200, m_txImgset1, new Rect((float)722, (float)4, (float)55, (float)248));
			UIUtil.DrawHorzScalableFrameAs4G(410, 210, 340, 220, m_txImgset1, new Rect((float)722, (float)4, (float)55, (float)248));
			// The overlay shows the failure message while the countdown runs and a waiting image
			// otherwise.
			if (m_fBuyFaildMsgTm > 0)
			{
				UIUtil.DrawTexAs4G(UIUtil.SafeXPos(580, -100), 250f, RuntimeServices.op_Addition(GD.Lang(), "msgConnectionFailed"));
			}
			else
			{
				UIUtil.DrawTexAs4G(UIUtil.SafeXPos(580, -120), 240f, m_txImgset1, new Rect((float)290, (float)877, (float)240, (float)141));
			}
		}
	}
}
