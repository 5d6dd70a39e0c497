using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A storage tab's tooltip: shows the item of the highlighted slot of that tab, hidden when none.
/// </summary>
public class ItemStorageTab : MonoBehaviour
{
    public ItemSlotUI _itemSlotUI;
    [SerializeField] public GameObject _tooltipObject;
    [SerializeField] public Text _tooltipText;

    public void Update()
    {
        ItemListDataEntry _entry = _itemSlotUI != null ? _itemSlotUI.GetComponentInChildren<ItemListDataEntry>() : null;
        bool _show = _entry != null && _entry._itemData != null;

        if (_tooltipObject != null) _tooltipObject.SetActive(_show);
        if (_show && _tooltipText != null)
            _tooltipText.text = _entry._itemData._itemName + (_entry._itemData._quantity > 1 ? " x" + _entry._itemData._quantity : "");
    }
}
