/*
 * Value pair holding one Facebook friend's id and name.
 */
using UnityEngine;

public struct FacebookFriend
{
	public string friend_id;
	public string friend_name;
}
