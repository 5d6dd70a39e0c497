using UnityEngine;

public partial class ItemSlotUI
{
	[SerializeField]
	public PlayerInventory _playerInventory;   // inventory whose slot count sizes _filledSlotTab

	public ItemListDataEntry _childDataEntry;  // entry held in this slot, null while the slot is empty
}
