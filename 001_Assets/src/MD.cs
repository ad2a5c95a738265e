/*
 * Builds the shop catalogue once from the mdItemInfo config: one item array per section (Horn,
 * Suit, Tail, Hoof, Tool), each item named by its key. Gear and GD find items by name through
 * GetItem. It also holds the two leaderboard IDs that GD reports to.
 */
using UnityEngine;

/// <summary>
/// MD:	imitation of Master Data
/// </summary>
[System.Serializable]
public class MD {
	// LeaderBoad IDs
	[System.NonSerialized] public static string LB_QUICKGAME_SCORE = "com.beldanix.crazyox.lb.bestscore";
	[System.NonSerialized] public static string LB_QUICKGAME_LAPS  = "com.beldanix.crazyox.lb.bestlaps";

	////
	[System.NonSerialized] public static ItemBase[] horns;
	[System.NonSerialized] public static ItemBase[] suits;
	[System.NonSerialized] public static ItemBase[] tails;
	[System.NonSerialized] public static ItemBase[] hoofs;
	[System.NonSerialized] public static ItemBase[] tools;

	[System.NonSerialized] private static ConfigFile m_cfg;

	public static void Init() {
		// m_cfg doubles as the loaded flag, so later calls do nothing.
		if (m_cfg != null) {
			return;
		}

		m_cfg = ConfigFile.Create("mdItemInfo");
		horns = InitGears("Horn", m_cfg.GetKeys("Horn"));
		suits = InitGears("Suit", m_cfg.GetKeys("Suit"));
		tails = InitGears("Tail", m_cfg.GetKeys("Tail"));
		hoofs = InitGears("Hoof", m_cfg.GetKeys("Hoof"));
		tools = InitTools("Tool", m_cfg.GetKeys("Tool"));
	}

	public static ItemGear[] InitGears(string _section, string[] _keys) {
		ItemGear[] gears = new ItemGear[_keys.Length];
	
		for (int i=0; i<_keys.Length; i++) {
			string info = m_cfg.GetSetting(_keys[i], _section);
			// Each value is comma-separated as type, price, UI texture, mesh, texture and speed;
			// fewer than six fields or a non-numeric number throws.
			string[] pro = info.Split(","[0]);
			
			gears[i] = new ItemGear();
			gears[i].name = _keys[i];
			gears[i].type = int.Parse(pro[0]);
			gears[i].price = int.Parse(pro[1]);
			gears[i].uiTex = pro[2];
			gears[i].mesh = pro[3];
			gears[i].tex = pro[4];
			gears[i].speed = float.Parse(pro[5]);
		}

		return gears;
	}

	public static ItemTool[] InitTools(string _section, string[] _keys) {
		ItemTool[] tools = new ItemTool[_keys.Length];
	
		for (int i=0; i<_keys.Length; i++) {
			string info = m_cfg.GetSetting(_keys[i], _section);
			// Tools use only the first three fields: type, price and UI texture.
			string[] pro = info.Split(","[0]);
			
			tools[i] = new ItemTool();
			tools[i].name = _keys[i];
			tools[i].type = int.Parse(pro[0]);
			tools[i].price = int.Parse(pro[1]);
			tools[i].uiTex = pro[2];
		}

		return tools;
	}

	public static ItemBase GetItem(string _name, ItemBase[] _items) {
		// Linear search; the first matching name wins, and null means the name was not found.
		foreach (ItemBase item in _items) {
			if (item.name == _name) {
				return item;
			}
		}

		return null;
	}
}
