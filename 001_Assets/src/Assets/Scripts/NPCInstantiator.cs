/*
 * Holds a prefab name, pose and one extra value. Create spawns the prefab from Resources under
 * Prefabs/NPC, names the instance after the prefab, and unboxes the value as an int into the bonus
 * of any jsScoreItem on it.
 */
using System;
using UnityEngine;

[System.Serializable]
public class NPCInstantiator
{
	public string		prefab;
	public Vector3	pos;
	public Quaternion rot;
	public object		param1;

	public NPCInstantiator(string _prefab,Vector3 _pos,Quaternion _rot,object _param1) {
		this.prefab=_prefab;
		this.pos=_pos;
		this.rot=_rot;
		this.param1=_param1;
	}

	public virtual void Create() {
		GameObject newNPC = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/NPC/" + prefab, typeof(GameObject)),
		                                                       pos,rot);
		newNPC.name = prefab;
		jsScoreItem sc = (jsScoreItem)newNPC.GetComponent(typeof(jsScoreItem));
		if(sc)
			sc.bonus = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(param1);
	}

}
