/*
 * Polls F12 each frame and calls Cmd_QuickSwapWeapon on the PlayerCombat attached to the same
 * object. The serialized slot, icon and hotkey fields are not read by this code.
 */
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TMPro;
public class QuickSwapWeaponGUI : MonoBehaviour
{

	[Header("Weapon Quick Swapper")]
	[SerializeField]
	public MenuElement _weaponQuickSwapSlot;
	[SerializeField]
	public MenuElement _altWeaponQuickSwapSlot;
	[SerializeField]
	public MenuElement _swapQueueElement;

	[SerializeField]
	public Image _weaponQuickSwapIcon;
	[SerializeField]
	public Image _altWeaponQuickSwapIcon;
	[SerializeField]
	public Text _quickSwapHotkeyText;

	public void Update () {
		Handle_WeaponQuickSwapDisplay();
	}

	public void Handle_WeaponQuickSwapDisplay() {
		if (Input.GetKeyDown(KeyCode.F12)) {
			GetComponent<PlayerCombat>().Cmd_QuickSwapWeapon();
		}
	}
}
