/*
 * Parses an INI-style text resource once, in Create, into two tables that GetKeys and GetSetting
 * only read: the keys of each section in file order, and each value under its section and key
 * joined by a caret.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ConfigFile:	INI text resource ([Section] lines, key=value lines)
/// </summary>
[System.Serializable]
public class ConfigFile {
	private Hashtable m_sections;		// section name -> ArrayList of keys, in file order
	private Hashtable m_settings;		// section + "^" + key -> value

	private ConfigFile() {
		m_sections = new Hashtable();
		m_settings = new Hashtable();
	}

	public static ConfigFile Create(string _name) {
		TextAsset asset = Resources.Load(_name, typeof(TextAsset)) as TextAsset;
		ConfigFile cfg = new ConfigFile();
		string section = string.Empty;

		// Lines are split on the newline character only, so Trim also strips a trailing carriage
		// return; a key line before any section header, or one starting with '=', is skipped.
		foreach (string raw in asset.text.Split("\n"[0])) {
			string line = raw.Trim();
			if (line.StartsWith("[") && line.EndsWith("]")) {
				section = line.Substring(1, line.Length - 2).Trim();
				if (!cfg.m_sections.ContainsKey(section)) {
					cfg.m_sections[section] = new ArrayList();
				}
			}
			else if (line.IndexOf("=") > 0 && cfg.m_sections.ContainsKey(section)) {
				int eq = line.IndexOf("=");
				string key = line.Substring(0, eq).Trim();
				(cfg.m_sections[section] as ArrayList).Add(key);
				cfg.m_settings[section + "^" + key] = line.Substring(eq + 1).Trim();
			}
		}

		return cfg;
	}

	public virtual string[] GetKeys(string _section) {
		ArrayList keys = m_sections[_section] as ArrayList;
		return (keys == null) ? new string[0] : (string[])keys.ToArray(typeof(string));
	}

	public virtual string GetSetting(string _key, string _section) {
		return m_settings[_section + "^" + _key] as string;
	}
}
