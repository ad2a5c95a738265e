/*
 * Base shop item with a name, type, price and UI texture; the byre screen calls its three draw
 * hooks, which subclasses override.
 */
using UnityEngine;

/// <summary>
/// Item:	common Item
/// </summary>
[System.Serializable]
public class ItemBase {
	public int type;
	public string name;
	public int price;

	public string uiTex;

	public ItemBase() {
		name = string.Empty;
		uiTex = string.Empty;
	}

	public virtual void DrawHelp(jsScnByre _parent) {
		
	}

	public virtual void DrawBuyButton(jsScnByre _parent, bool _enable) {
		
	}

	public virtual bool DrawItemButton(float _x, bool _selected, jsScnByre _parent, bool _canClick) {
		// draw frame
		UIUtil.DrawTexAs4G(_x, 40, uiTex);
		if (_selected) {
			UIUtil.DrawTexAs4G(_x, 40, "avt_ui_select");
		}

		// The base button never reports a click.
		return false;
	}
}
