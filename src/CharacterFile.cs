/*
 * Serializable save record for one character, holding its nickname, version and currency, and
 * profiles for creation choices, appearance, stats, skills and quest progress. It also stores the
 * inventory items, vanity gear, string arrays for quick-item slots, dialog intros and waypoint
 * attunements, and flags for the alternate weapon, an empty slot and a new character.
 */
using System;
using UnityEngine;
using Mirror;
using TMPro;
using UnityEngine.UI;

[Serializable]
public class CharacterFile
{
	public string _nickName;

	public string _version;

	public int _currency;

	/// What character creation chose (race, class, level, body, colours, attributes).
	public CharacterProfile _saveData;

	public PlayerAppearance_Profile _appearanceProfile;

	public PlayerStats_Profile _statsProfile;

	public PlayerCasting_SkillsProfile _skillsProfile;

	public QuestProgressProfile _questProgressProfile;

	public ItemData[] _inventoryProfile;

	public EquipSyncStruct _vanityStruct;

	public string[] _quickItemSlotProfile;

	public string[] _dialogIntroProfile;

	public string[] _waypointAttunementProfile;

	public bool _isAltWeaponEquipped;

	public bool _isEmptySlot;

	public bool _isNewCharacter;
}
