using UnityEngine;

[System.Serializable]
public enum GuideNotify {
	None,
	Jump, Jumped, Chilli, Chillied, Food, Fooded, 
	Dir, Dired, Sandglass, Sandglassed, 
	Help1, Help2,
	Collided
}

[System.Serializable]
public enum ItemID {
	None,
	Small, Medium, Many, MoneySucker, MagicTimer, Macrobian, Pursuer
}
