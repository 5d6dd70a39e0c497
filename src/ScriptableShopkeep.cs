/*
 * Holds a shop's name, item tables, gear, consumable and trade-good limits (3, 5 and 3 by
 * default), a placeholder table and two flags; OnValidate does nothing.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "shopKeep_", menuName = "ScriptableObjects/Game Logic/Shopkeep", order = 0)]
public class ScriptableShopkeep : ScriptableObject
{
    [Header("Scriptable Shopkeep")]
    public string _shopName;
    public ShopkeepItemTable[] _shopkeepItemTables;
    [UnityEngine.Space]
    public int _maxGear = 3;
    public int _maxConsumables = 5;
    public int _maxTradeGoods = 3;
    public ShopkeepItemTable _placeholder;                 // listed when no gear is available
    public bool _canBuyFromPlayer;
    public bool _isGambler;

    public void OnValidate()
    {
    }
}
