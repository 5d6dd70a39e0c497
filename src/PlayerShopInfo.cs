using System.Collections.Generic;
using Mirror;

/// <summary>
/// What a player sold to one shopkeeper: the buyback listing and the status texts shown for it.
/// </summary>
[System.Serializable]
public class PlayerShopInfo
{
    public NetworkIdentity _shopkeepNPC;
    public List<ShopkeepItemStruct> _storedShopInfoList = new List<ShopkeepItemStruct>();

    // sets the status text of the listed item with that part name
    public void Apply_StatusMessage(string _itemName, string _itemStatus, string _partName)
    {
        foreach (ShopkeepItemStruct _entry in _storedShopInfoList)
        {
            if (_entry._partName == _partName)
            {
                _entry._itemName = _itemName;
                _entry._itemStatus = _itemStatus;
            }
        }
    }

    // lists a sold item for buyback at its value
    public void Apply_StorageInfo(ItemData _itemData, int _quantity)
    {
        ShopkeepItemStruct _entry = _storedShopInfoList.Find(x => x._partName == _itemData._itemName);
        if (_entry == null)
        {
            _entry = new ShopkeepItemStruct { _dataIndex = _storedShopInfoList.Count, _itemName = _itemData._itemName, _partName = _itemData._itemName };
            _storedShopInfoList.Add(_entry);
        }
        _entry._itemPrice = _itemData._itemValue;
        _entry._itemStatus = "Sold " + _quantity + " times...";
    }
}
