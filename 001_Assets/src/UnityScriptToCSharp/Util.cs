/*
 * Small shared helpers: array lookup, an easing curve, one-shot or looping sound playback on
 * throwaway objects, and replace-on-add for Hashtables.
 */
using UnityEngine;
using System;
using UnityScript.Lang;
using System.Collections;
using Boo.Lang;

[Serializable]
public class Util 
{
	public static int GetIndex(string[] _arr , string _val)
	{
		// Returns the first match's position, or -1 when none is found.
		int index = -1;
		
		foreach(string s in _arr)
		{
			index++;
			if(s == _val)
				return index;
		}
		
		return -1;
	}
	
	public static float Smooth(float x)
	{
		// An ease-in-out curve: 0 maps to 0, 0.5 to 0.5 and 1 to 1.
		return (Mathf.Sin(x * 3.1415927f - 3.1415927f / 2) + 1) / 2;
	}
	
	public static UnityEngine.GameObject PlaySound(string _snd)
	{
		return PlaySound(_snd , false);
	}
	
	public static UnityEngine.GameObject PlaySound(string _snd , bool _repeat)
	{
		return PlaySound(_snd , _repeat , 1f);
	}
	
	public static UnityEngine.GameObject PlaySound(string _snd , bool _repeat , float _vol)
	{
		UnityEngine.AudioClip snd = (UnityEngine.AudioClip)UnityEngine.Resources.Load("Sounds/" + _snd , typeof(UnityEngine.AudioClip));
		
		// Each call creates a new object. A looping sound's object is returned, and the caller
		// must destroy it.
		UnityEngine.GameObject soundPlayer = new UnityEngine.GameObject("_auto_play_sound");
		
		UnityEngine.AudioSource src = (UnityEngine.AudioSource)soundPlayer.AddComponent(typeof(UnityEngine.AudioSource));
		
		src.clip = snd;
		src.volume = _vol;
		src.loop = _repeat;
		src.Play();

		if (_repeat) {
			return soundPlayer;
		} else {
			// A one-shot sound's object removes itself once the clip length has passed, and the
			// method returns null.
			UnityEngine.Object.Destroy(soundPlayer , snd.length);
		}
		
		return null;
	}

	public static void SafeAddToHashtable(Hashtable _hs , object _key , object _val)	
	{
		// Hashtable.Add throws on an existing key, so the old entry is removed first.
		if(_hs.ContainsKey(_key))
			_hs.Remove(_key);
		
		_hs.Add(_key , _val);
	}	
}
