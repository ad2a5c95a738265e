using UnityEngine;

/// <summary>
/// GameSetting:	basic config of the game
/// </summary>
[System.Serializable]
public class GameSetting {
		[System.NonSerialized] public static bool bSoundOn = true;
		[System.NonSerialized] public static bool bMusicOn = true;
		
		public static void Load() {

		}
		
		public static void Save() {
			
		}
}
