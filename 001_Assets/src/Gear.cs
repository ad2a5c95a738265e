/*
 * Keeps two sets of the four gear pieces: a worn set (m_old*), which is saved and sets the speed
 * rate, and a preview set, which Apply shows on a model. Set* changes only the preview set,
 * SetOld* changes the worn set and recomputes the speed, and GetBackOldGear resets the preview set
 * to the worn one. Pieces are looked up by name in MD's item arrays.
 */
using UnityEngine;

[System.Serializable]
public class Gear {
	private ItemGear m_horn;
	private ItemGear m_suit;
	private ItemGear m_tail;
	private ItemGear m_hoof;
	
	private ItemGear m_oldHorn;
	private ItemGear m_oldSuit;
	private ItemGear m_oldTail;
	private ItemGear m_oldHoof;
	
	/// <summary>
	/// Multiplier made from the worn set's speed bonuses; see UpdateSpeedRate.
	/// </summary>
	private float m_fSpeedRate;

	public Gear() {
		m_fSpeedRate = 1.0f;

		// The item arrays must exist before the lookups below.
		MD.Init();

		m_oldHorn = MD.GetItem("horn001", MD.horns) as ItemGear;
		m_oldSuit = MD.GetItem("suit001", MD.suits) as ItemGear;
		m_oldTail = MD.GetItem("tail001", MD.tails) as ItemGear;
		m_oldHoof = MD.GetItem("hoof001", MD.hoofs) as ItemGear;

		m_horn = m_oldHorn;
		m_suit = m_oldSuit;
		m_tail = m_oldTail;
		m_hoof = m_oldHoof;

		UpdateSpeedRate();
	}

	public virtual string GetHorn() { return m_horn.name; }
	public virtual string GetSuit() { return m_suit.name; }
	public virtual string GetTail() { return m_tail.name; }
	public virtual string GetHoof() { return m_hoof.name; }

	/// <summary>
	/// An unknown name stores null, and the next read of that piece's name then throws.
	/// </summary>
	public virtual void SetHorn(string _val) { m_horn = MD.GetItem(_val, MD.horns) as ItemGear; }
	public virtual void SetSuit(string _val) { m_suit = MD.GetItem(_val, MD.suits) as ItemGear; }
	public virtual void SetTail(string _val) { m_tail = MD.GetItem(_val, MD.tails) as ItemGear; }
	public virtual void SetHoof(string _val) { m_hoof = MD.GetItem(_val, MD.hoofs) as ItemGear; }

	public virtual string GetOldHorn() { return m_oldHorn.name; }
	public virtual string GetOldSuit() { return m_oldSuit.name; }
	public virtual string GetOldTail() { return m_oldTail.name; }
	public virtual string GetOldHoof() { return m_oldHoof.name; }

	public virtual void SetOldHorn(string _val) {
		m_oldHorn = MD.GetItem(_val, MD.horns) as ItemGear;
		UpdateSpeedRate();
	}

	public virtual void SetOldSuit(string _val) {
		m_oldSuit = MD.GetItem(_val, MD.suits) as ItemGear;
		UpdateSpeedRate();
	}

	public virtual void SetOldTail(string _val) {
		m_oldTail = MD.GetItem(_val, MD.tails) as ItemGear;
		UpdateSpeedRate();
	}

	public virtual void SetOldHoof(string _val) {
		m_oldHoof = MD.GetItem(_val, MD.hoofs) as ItemGear;
		UpdateSpeedRate();
	}

	public virtual float GetSpeedRate() {
		return m_fSpeedRate;
	}

	public virtual void GetBackOldGear() {
		m_horn = m_oldHorn;
		m_suit = m_oldSuit;
		m_tail = m_oldTail;
		m_hoof = m_oldHoof;
	}

	public virtual bool IsWearedGear(string _gear) {
		// Checks the worn set only, so a piece that is previewed but not selected counts as not
		// worn.
		bool bWeared = (_gear == m_oldHorn.name);
		if (!bWeared) { bWeared = (_gear == m_oldSuit.name); }
		if (!bWeared) { bWeared = (_gear == m_oldTail.name); }
		if (!bWeared) { bWeared = (_gear == m_oldHoof.name); }

		return bWeared;
	}

	public virtual void Hide(GameObject _xox) {
		// GetComponentsInChildren includes the root's own Transform, so the root is hidden too if
		// it carries the gear_mesh tag.
		Transform[] parts = _xox.GetComponentsInChildren<Transform>();
		foreach (Transform gear in parts) {
			if (gear.CompareTag("gear_mesh")) {
 				gear.GetComponent<Renderer>().enabled = false;
			}
		}
	}

	public virtual void Apply(GameObject _xox) {
		// Hides every tagged mesh first so that parts of the previous look do not stay visible.
		Hide(_xox);

		_ApplayPart(_xox, m_horn);
		_ApplayPart(_xox, m_suit);
		_ApplayPart(_xox, m_tail);
		_ApplayPart(_xox, m_hoof);
	}

	public virtual void _ApplayPart(GameObject _xox, ItemGear _item) {
		// The item's mesh field is a child path under the model, and its texture is loaded from
		// Resources by the tex field.
		Transform gear = _xox.transform.Find(_item.mesh);
		gear.GetComponent<Renderer>().material.mainTexture = Resources.Load("Textures/3D/" + _item.tex, typeof(Texture)) as Texture;
		gear.GetComponent<Renderer>().enabled = true;
	}

	public virtual void UpdateSpeedRate() {
		// Speeds are percent bonuses from the worn set only: 5, 0, 10 and 0 give (100 + 15) / 100
		// = 1.15.
		m_fSpeedRate = (100 + m_oldHorn.speed + m_oldSuit.speed + m_oldTail.speed + m_oldHoof.speed) / 100;
	}
}
