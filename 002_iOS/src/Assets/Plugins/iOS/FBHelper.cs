/*
 * Wraps native iOS Facebook calls in static methods that call the plugin only on an iPhone player.
 * On other platforms each method returns a fixed or timed fake result, so game code can run in the
 * editor. Callers start an action and then poll a check such as the session or like state.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;

public class FBHelper
{
	[DllImport ("__Internal")]
	public static extern void iOS_FacebookLogin();
	[DllImport ("__Internal")]
	public static extern bool iOS_FacebookIsSessionValid();
	[DllImport ("__Internal")]
	public static extern void iOS_FacebookLogout();
	[DllImport ("__Internal")]
	public static extern System.IntPtr iOS_FacebookGetName();
	[DllImport ("__Internal")]
	public static extern void iOS_FacebookPostMessage(string message);
	[DllImport ("__Internal")]
	public static extern void iOS_FacebookLike();
	[DllImport ("__Internal")]
	public static extern bool iOS_isFacebookLiked();
	
	public static void FacebookLogin()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			iOS_FacebookLogin();

	}
	
	public static bool isFacebookSessionValid()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			return iOS_FacebookIsSessionValid();
		else
			return true;
	}

	public static void FacebookLogout()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			iOS_FacebookLogout();
	}
	
	public static string FacebookGetName()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			return Marshal.PtrToStringAnsi(iOS_FacebookGetName());
		return "Tester";
	}

	public static void FacebookPostMessage(string message)
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			iOS_FacebookPostMessage(message);
	}

	/// <summary>
	/// Used only off-device: the time of the last like press, which drives a fake delay.
	/// </summary>
	static float m_pressLikeTm = 0;
	public static void FacebookLike()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			iOS_FacebookLike();
		else
			m_pressLikeTm = Time.time;
	}
	
	public static bool isFacebookLiked()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			return iOS_isFacebookLiked();
		// Off-device, a like counts once more than three seconds have passed since FacebookLike.
		// For example, a press at 10.0 reads true from just after 13.0. Because the field starts
		// at zero, this is also true after three seconds of play with no press at all.
		return (Time.time - m_pressLikeTm > 3.0f);
	}
}
