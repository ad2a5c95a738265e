/*
 * Runs in-app purchases through native iOS plugin calls, with a timer fallback that fakes each
 * step off-device. A caller starts an operation (Init, PurchaseItem or RestoreItems) and then
 * polls the matching state method. Each start method resets the shared m_time, which the fallbacks
 * and IsTimeOut measure against.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;

public class IAPHelper
{
	[DllImport ("__Internal")]
	private static extern void iOS_Init(string _itemIDs);
	[DllImport ("__Internal")]
	private static extern bool iOS_IsInit();
	[DllImport ("__Internal")]
	private static extern void iOS_Deinit();

	[DllImport ("__Internal")]
	private static extern bool iOS_CanPurchase();
	[DllImport ("__Internal")]
	private static extern void iOS_PurchaseItem(string _itemID);
	[DllImport ("__Internal")]
	private static extern int iOS_GetPurchaseState();

	[DllImport ("__Internal")]
	private static extern int iOS_RestoreItems();
	[DllImport ("__Internal")]
	private static extern int iOS_GetRestoreState();
	[DllImport ("__Internal")]
	private static extern System.IntPtr iOS_GetRestoredIDs();

	public static void Init(string _itemIDs)
	{
		m_time = Time.time;
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			iOS_Init(_itemIDs);
	}
	
	public static bool IsInited()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			return iOS_IsInit();
		// Off-device, init reports done once more than 2.5 seconds have passed since Init reset
		// m_time.
		return Time.time - m_time > 2.5 ? true : false;
	}
	
	public static void Deinit()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			iOS_Deinit();
	}
	
	public static bool CanPurchase()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			return iOS_CanPurchase();
		else
			return true;
	}

	public static void PurchaseItem(string _itemIDs)
	{
		m_time = Time.time;
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			iOS_PurchaseItem(_itemIDs);
		else
			m_time = Time.time;
	}
	
	public static int GetPurchaseState()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			return iOS_GetPurchaseState();
		// Off-device this gives 0 for 3.5 seconds after PurchaseItem, then 1. For example, a
		// purchase started at 5.0 reads 1 from just after 8.5. No other codes can appear here.
		return Time.time - m_time > 3.5 ? 1 : 0;
	}

	public static void RestoreItems()
	{
		m_time = Time.time;
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			iOS_RestoreItems();
	}
	
	public static int GetRestoreState()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			return iOS_GetRestoreState();
		// Restores share m_time with purchases, so calling PurchaseItem or Init after RestoreItems
		// restarts this fake delay too.
		return Time.time - m_time > 3.5 ? 1 : 0;
	}

	public static string GetRestoredIDs()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			return Marshal.PtrToStringAnsi(iOS_GetRestoredIDs());
		return string.Empty;
	}

	public static bool IsTimeOut()
	{
		// Applies on every platform: true once more than 200 seconds have passed since the last
		// Init, PurchaseItem or RestoreItems, so pollers can give up.
		return (Time.time - m_time > 200) ? true : false;
	}
	
	/// <summary>
	/// Time.time of the most recent start call, or zero until one is made.
	/// </summary>
	private static float m_time = 0;
}
