using UnityEngine;

[CreateAssetMenu(fileName = "shopKeep_", menuName = "ScriptableObjects/Game Logic/Shopkeep", order = 0)]
public class ScriptableShopkeep : ScriptableObject
{
    [Header("Scriptable Shopkeep")]
    public string _shopName;
    /// <summary>
    /// Item tables offered by this shop.
    /// </summary>
    public ShopkeepItemTable[] _shopkeepItemTables;
    public bool _canBuyFromPlayer;
    public bool _isGambler;

    public void OnValidate()
    {
    }
}
