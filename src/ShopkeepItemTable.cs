/// <summary>
/// One item a shopkeep can stock: gear only when special, consumables and trade goods when always
/// available; each once the player's quest progress reaches _requireEventID.
/// </summary>
[System.Serializable]
public class ShopkeepItemTable
{
    public ScriptableItem _item;
    public bool _isSpecial;
    public bool _alwaysAvailable = true;
    public int _requireEventID;
}
