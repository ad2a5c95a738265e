/*
 * Holds one notification record: a GuideNotify kind, a float time and a string parameter.
 */
using System;
using Boo.Lang.Runtime;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class NotifyElement
{
	public GuideNotify nty = GuideNotify.None;
	public float tm;
	public string param;
	public NotifyElement(GuideNotify _nty, float _tm, string _param)
	{
		nty = _nty;
		tm = _tm;
		param = _param;
	}
}
