/*
 * Shop entry for a wearable piece. Its item button shows a worn, owned or price state and, when
 * clicked, previews the piece on the parent's model. Its buy button buys or selects the piece, and
 * its help alternates between the piece's own speed bonus and the total speed rate. Purchases and
 * selections update GD's item table and gear.
 */
using UnityEngine;

[System.Serializable]
public class ItemGear : ItemBase {
	public string mesh;
	public string tex;
	public float speed;

	/// <summary>
	/// Time of the last preview click; DrawHelp times its 4-second alternation from this value.
	/// </summary>
	[System.NonSerialized] static public float ms_showTm;

	public ItemGear() {
		mesh = string.Empty;
		tex = string.Empty;
	}

	public override bool DrawItemButton(float _x, bool _selected, jsScnByre _parent, bool _canClick) {
		// base rect
		base.DrawItemButton(_x, _selected, _parent, _canClick);

		// draw last part of it
		if (GD.gear.IsWearedGear(name)) {
			// Badges follow a fixed precedence: worn first, then owned, then the price if it is
			// above 0, otherwise a fixed image.
			UIUtil.DrawTexAs4G(_x + 10, 114, _parent.m_txImgset1, new Rect(74, 438, 47, 47));
		}
		else if (GD.buyedItems.ContainsKey(name)) {
			UIUtil.DrawTexAs4G(_x + 10, 114, _parent.m_txImgset1, new Rect(128, 438, 47, 47));
		}
		else if (price > 0) {
			int nDig = UIUtil.PrintInteger(0, 8, price, 5, -1);
			// Centres the price on the 128-wide button: the first call's result is halved and
			// subtracted from _x + 64.
			UIUtil.PrintInteger((int)(_x + 64 - nDig / 2), 8, price, 5, 0);
		}
		else {
			UIUtil.DrawTexAs4G(_x + 30, 8, _parent.m_txImgset1, new Rect(320, 866, 63, 34));
		}

		if (_canClick && UIUtil.EmptyButtonAs4G(_x, 26, 128, 128)) {
			// The parent's section decides which preview slot changes; an unmatched section
			// changes none but still reapplies the gear.
			if (_parent.m_Sect == "Horn") {
				GD.gear.SetHorn(name);
			} else if (_parent.m_Sect == "Suit") {
				GD.gear.SetSuit(name);
			} else if (_parent.m_Sect == "Tail") {
				GD.gear.SetTail(name);
			} else if (_parent.m_Sect == "Hoof") {
				GD.gear.SetHoof(name);
			}
			GD.gear.Apply(_parent.m_xox);
			ms_showTm = Time.time;
			return true;
		}
		return false;
	}

	public static void _SelectGear(string _section, string _name) {
			if (_section == "Horn") {
				GD.gear.SetOldHorn(_name);
			} else if (_section == "Suit") {
				GD.gear.SetOldSuit(_name);
			} else if (_section == "Tail") {
				GD.gear.SetOldTail(_name);
			} else if (_section == "Hoof") {
				GD.gear.SetOldHoof(_name);
			}
	}

	public virtual void BuyItem(jsScnByre _parent) {
		// Funds are not checked here, because DrawBuyButton calls this only when money covers the
		// price. Hashtable.Add throws if the name is already owned.
		GD.nMoney -= price;
		GD.buyedItems.Add(name, "1");
		// The new piece becomes worn straight away.
		_SelectGear(_parent.m_Sect, name);
		GD.Save();
	}

	public override void DrawBuyButton(jsScnByre _parent, bool _enable) {
		if (GD.buyedItems.ContainsKey(name)) {
			// Select is enabled only while the piece is not already worn.
			if (UIUtil.ButtonAs4G(700, 548, GD.Lang() + "btnSelect", GD.Lang() + "btnSelectD", !GD.gear.IsWearedGear(name), true)) {
				Util.PlaySound("sfxBtnDown", false);
				_SelectGear(_parent.m_Sect, name);
			}
		}
		else {
			if (UIUtil.ButtonAs4G(726, 533, GD.Lang() + "btnBuy", GD.Lang() + "btnBuyD", _enable)) {
				Util.PlaySound("sfxBtnDown", false);
				if (GD.nMoney < price) {
					_parent.ShowBuyDlg();
				} else {
					BuyItem(_parent);
				}
			}
		}
	}

	public override void DrawHelp(jsScnByre _parent) {
		float nDig;
		// For unowned pieces the two help views swap every 4 seconds after the last preview click:
		// 5 s after it, floor(5/4) = 1 is odd, so the total rate shows. Owned pieces always show
		// the total rate.
		if (!GD.buyedItems.ContainsKey(name) && (Mathf.FloorToInt((Time.time - ms_showTm) / 4)) % 2 == 0) {
			UIUtil.DrawTexAs4G(710, 44, _parent.m_txImgset1, new Rect(744, 417, 167, 41));
			UIUtil.DrawTexAs4G(780, 92, _parent.m_txNumbers, new Rect(425, 167, 29, 33));

			nDig = UIUtil.PrintInteger(810, 90, Mathf.RoundToInt(speed), 5, 0);
			UIUtil.DrawTexAs4G(nDig, 92, _parent.m_txNumbers, new Rect(392, 166, 32, 34));
		}
		else {
			UIUtil.DrawTexAs4G(720, 44, _parent.m_txImgset1, new Rect(584, 415, 149, 41));
			// A rate of 1.15 prints as 115.
			nDig = UIUtil.PrintInteger(770, 90, Mathf.RoundToInt(GD.gear.GetSpeedRate() * 100), 5, 0);
			UIUtil.DrawTexAs4G(nDig + 5, 92, _parent.m_txNumbers, new Rect(392, 166, 32, 34));
		}
	}
}
