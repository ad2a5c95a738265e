/*
 * StoreItem is a plain serializable record: a numeric type, an ItemID and display strings for
 * icon, bundle, title, tip and price.
 */
using UnityEngine;
using System;

[Serializable]
public class StoreItem
{
	public int		type = (int)ItemID.None;
	public ItemID	id = ItemID.None;
	public string	icon;
	public string	bundle;
	public string	title;
	public string	tip;
	public string	money;
	
	public StoreItem(int _type, ItemID _id, string _icon, string _bundle, string _title, string _tip, string _money) 
	{
		type = _type;
		id = _id;
		icon = _icon;
		bundle = _bundle;
		title = _title;
		tip = _tip;
		money = _money;
	}
}
