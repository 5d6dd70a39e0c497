/// <summary>
/// An item a shopkeeper offers or holds for buyback: its place in the listing, its price and the
/// texts shown for it.
/// </summary>
[System.Serializable]
public class ShopkeepItemStruct
{
    public int _dataIndex;
    public int _itemPrice;
    public string _itemName;
    public string _partName;
    public string _itemStatus;
}
