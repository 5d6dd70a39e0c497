/*
 * Serializable set of control bindings, each stored as a string: movement, jump, dash, combat
 * actions, targeting, interaction, camera reset, PvP flag, action bar slots with a gamepad
 * initialise binding, consumable slots, weapon swap and sheathe, sitting, recall, menu hotkeys, UI
 * hiding and the host console. It also stores the gamepad type, an alternate axis sensitivity and
 * a flag for toggled direction lock.
 */
using System;
using UnityEngine;
using Mirror;
using TMPro;
using UnityEngine.UI;

[Serializable]
public class ControlInputProfile
{
	public GamepadType _gamepadType;

	public float altAxisSensitivity;

	public string _jumpInput;

	public string _forwardInput;

	public string _backwardInput;

	public string _leftInput;

	public string _rightInput;

	public string _dashInput;

	public string _lockDirection;

	public bool isLockDirectionToggled;

	public string _attackInput;

	public string _chargeAttackInput;

	public string _blockInput;

	public string _targetInput;

	public string _interactInput;

	public string _resetCameraInput;

	public string _flagPvpInput;

	public string gamepad_actionBarInitializeInput;

	/// <summary>
	/// Action bar bindings are numbered 0 to 5, consumable slot bindings 0 to 4.
	/// </summary>
	public string actionBarInput_0;

	public string actionBarInput_1;

	public string actionBarInput_2;

	public string actionBarInput_3;

	public string actionBarInput_4;

	public string actionBarInput_5;

	public string _recallInput;

	public string _quickSwapWeaponInput;

	public string _sheatheWeaponInput;

	public string _sitInput;

	public string _consumableSlot_0;

	public string _consumableSlot_1;

	public string _consumableSlot_2;

	public string _consumableSlot_3;

	public string _consumableSlot_4;

	public string _tabMenuInput;

	public string _lexiconHotkeyInput;

	public string _itemMenuHotkeyInput;

	public string _skillMenuHotkeyInput;

	public string _statMenuHotkeyInput;

	public string _questMenuHotkeyInput;

	public string _whoMenuHotkeyInput;

	public string _hideUIInput;

	public string _hostConsoleInput;
}
