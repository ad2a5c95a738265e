/*
 * Shop entry for consumable tools, matched by name to GD's chilli, food and sandglass counters.
 * The item button shows the price and current stock and returns whether it was clicked. The buy
 * button adds one unit per purchase, up to 99, and the help draws an image for each tool.
 */
using UnityEngine;

[System.Serializable]
public class ItemTool : ItemBase {
	public ItemTool() {
		
	}

	public override bool DrawItemButton(float _x, bool _selected, jsScnByre _parent, bool _canClick) {
		base.DrawItemButton(_x, _selected, _parent, _canClick);
		int nDig = UIUtil.PrintInteger(0, 8, price, 5, -1);
		UIUtil.PrintInteger((int)(_x + 64 - nDig / 2), 8, price, 5, 0);

		int num = 0;

		// An unmatched name shows a stock of 0.
		if (name == "001_Chilli") {
			num = GD.nChillis;
		} else if (name == "002_Food") {
			num = GD.nFoods;
		} else if (name == "003_Sandglass") {
			num = GD.nSandgls;
		}

		UIUtil.PrintInteger((int)(_x + 70), 130, num, 5, 2);

		return (_canClick && UIUtil.EmptyButtonAs4G(_x, 26, 128, 128));
	}

	public override void DrawBuyButton(jsScnByre _parent, bool _enable) {
		bool bEnable = true;

		if (name == "001_Chilli") {
			// Buying is disabled once the matching count reaches 99, so a count never goes past 99
			// through this button.
			bEnable = bEnable && (GD.nChillis < 99);
		}
		else if (name == "002_Food") {
			bEnable = bEnable && (GD.nFoods < 99);
		}
		else if (name == "003_Sandglass") {
			bEnable = bEnable && (GD.nSandgls < 99);
		}

		if (UIUtil.ButtonAs4G(726, 533, GD.Lang() + "btnBuy", GD.Lang() + "btnBuyD", _enable && bEnable, _enable)) {
			Util.PlaySound("sfxBtnDown", false);
			// When money is short, the parent's buy dialog opens instead and nothing changes.
			if (GD.nMoney >= price) {
				if (name == "001_Chilli") {
					GD.nChillis++;
				}
				else if (name == "002_Food") {
					GD.nFoods++;
				}
				else if (name == "003_Sandglass") {
					GD.nSandgls++;
				}
				GD.nMoney -= price;
				GD.Save();
			}
			else {
				_parent.ShowBuyDlg();
			}
		}
	}

	public override void DrawHelp(jsScnByre _parent) {
		if (name == "001_Chilli") {
			UIUtil.DrawTexAs4G(704, 60, _parent.m_txImgset1, new Rect(291, 650, 186, 33));
		} else if (name == "002_Food") {
			UIUtil.DrawTexAs4G(730, 60, _parent.m_txImgset1, new Rect(291, 606, 124, 32));
		} else if (name == "003_Sandglass") {
			UIUtil.DrawTexAs4G(730, 60, _parent.m_txImgset1, new Rect(291, 736, 146, 34));
		}
	}
}
