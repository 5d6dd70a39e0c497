/*
 * Runs the quick item bar. On Start it clears the slots and replays each saved quick slot entry
 * from the selected character file to the inventory system. Each frame, while the main GUI
 * selection value is 0, it refreshes inventory and stat contents. It also maps keys 1 to 8 and F1
 * to F8 onto slots 0 to 7. A slot key works only when the inventory's quick slot queue holds at
 * least that many entries, so key 3 needs three or more.
 */
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TMPro;
using System.Linq;
public partial class QuickItemActionBarGUI : MonoBehaviour
{
    public static QuickItemActionBarGUI _current;
    public QuickItemSlot[] _quickItemSlots;

    /// <summary>
    /// Static handle used by other scripts, such as QuickItemSlot when checking hover state.
    /// </summary>
    public void Awake (){
        _current = this;
    }

    public void Start() {
        Load_SavedQuickSlotItems();
    }

	public void Update () {
		// Refresh Injector
		if (GetComponent<MainGUI>().GetSelectUIVal() == 0) {

			// Loop
			for (int i = 0; i < GetComponent<PlayerInvSys>()._isQuickSlotQueueables.Count; i++) {
				
				// Refresh_Inv injector
				GetComponent<PlayerInvSys>().Refresh_InventoryContents();
				// Both refresh calls run once per queued quick slot entry each frame, so three
				// entries mean three refreshes and an empty queue means none. The stats index
				// falls back to 0 when no ProfileDataManager exists.
				GetComponent<PlayerInvSys>().Refresh_StatsContents(ProfileDataManager._current != null ? ProfileDataManager._current._selectedFileIndex : 0);

			}
		}

		// Inputs (Shortcuts)
		if (Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.F1)) {

			// The branches form an else-if chain, so only one slot fires per frame, the lowest
			// number winning when several keys go down together.
			if(GetComponent<PlayerInvSys>()._isQuickSlotQueueables.Count >= 1){
				_quickItemSlots[0].Use_QuickSlotItem();
			}
		
		}else if (Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.F2)) {
			
			if(GetComponent<PlayerInvSys>()._isQuickSlotQueueables.Count >= 2){
				_quickItemSlots[1].Use_QuickSlotItem ();
			}
		
		}else if (Input.GetKeyDown(KeyCode.Alpha3) || Input.GetKeyDown(KeyCode.F3)) {
			
			if(GetComponent<PlayerInvSys>()._isQuickSlotQueueables.Count >= 3){
				_quickItemSlots[2].Use_QuickSlotItem();
			}
		
		}else if (Input.GetKeyDown(KeyCode.Alpha4) || Input.GetKeyDown(KeyCode.F4)) {
			
			if(GetComponent<PlayerInvSys>()._isQuickSlotQueueables.Count >= 4){
				_quickItemSlots[3].Use_QuickSlotItem();
			}
		
		}else if (Input.GetKeyDown(KeyCode.Alpha5) || Input.GetKeyDown(KeyCode.F5)) {
			
			if(GetComponent<PlayerInvSys>()._isQuickSlotQueueables.Count >= 5){
				_quickItemSlots[4].Use_QuickSlotItem ();
			}
		
		}else if (Input.GetKeyDown(KeyCode.Alpha6) || Input.GetKeyDown(KeyCode.F6)) {
			
			if(GetComponent<PlayerInvSys>()._isQuickSlotQueueables.Count >= 6){
				_quickItemSlots[5].Use_QuickSlotItem();
			}
		
		}else if (Input.GetKeyDown(KeyCode.Alpha7) || Input.GetKeyDown(KeyCode.F7)) {
			
			if(GetComponent<PlayerInvSys>()._isQuickSlotQueueables.Count >= 7){
				_quickItemSlots[6].Use_QuickSlotItem();
			}
		
		}else if (Input.GetKeyDown(KeyCode.Alpha8) || Input.GetKeyDown(KeyCode.F8)) {

			if(GetComponent<PlayerInvSys>()._isQuickSlotQueueables.Count >= 8){
				_quickItemSlots[7].Use_QuickSlotItem ();
			}
		}
	}

    public void Load_SavedQuickSlotItems(){ // On Deployment

		// Loads character's item from its quickslots to the item packagae quickslot handle.
		CharacterFile data = ProfileDataManager._current != null ? ProfileDataManager._current._characterFile : null;
		
		if(data != null && data._quickItemSlotProfile != null){
			// Iterator: Clears first all quick items from quick slot
			Client_Clear_QuickItemSlots();
		}
		

		// Clean
		Client_Clear_QuickItemSlots();

		// Instantiate Injector
		for (int i = 0; data != null && data._quickItemSlotProfile != null && i < data._quickItemSlotProfile.Length; i++) {
			// Entries are sent in saved order through the inventory system's add call. With no
			// character file or slot profile, the loop does nothing and the slots stay cleared.
			GetComponent<PlayerInvSys>().Cmd_Add_Event_QuickSlotItem(data._quickItemSlotProfile[i]);
		}
    }

}
