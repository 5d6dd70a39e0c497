/*
 * Serializable record of a banned client, holding its character nickname, Steam ID and address.
 */
using System;
using UnityEngine;
using Mirror;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

[Serializable]
public class BannedClientParameter
{
	public string _characterNickname;

	public string _steamID;

	public string _address;
}
