/*
 * Lists the item kinds, with None as the default zero value.
 */
using UnityEngine;

[System.Serializable]
public enum ItemID {
	None,
	Small, Medium, Many, MoneySucker, MagicTimer, Macrobian, Pursuer
}
