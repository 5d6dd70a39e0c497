using UnityEngine;

/// <summary>
/// Images of the enchanting screen: the slot highlight, the highlights per enchant stone and the
/// item slot backdrops per rarity. The last one enabled is _current; a blank one stands in where
/// none was made.
/// </summary>
[CreateAssetMenu(fileName = "Enchanter", menuName = "Enchanter")]
public class ScriptableEnchanter : ScriptableObject
{
    static ScriptableEnchanter _instance;
    public static ScriptableEnchanter _current => _instance != null ? _instance : CreateInstance<ScriptableEnchanter>();

    public Sprite _highlightImage;                            // slot highlight when no stone kind is chosen
    public Sprite[] _enchant_highlightImage = new Sprite[10]; // 0-2: slot highlight per stone (strength, agility, flux); 7-9: result highlight
    public Sprite[] _rarityBackdrops = new Sprite[6];         // item slot backdrop per ItemRarity

    public void OnEnable() => _instance = this;

    public static Sprite LocateItemRarityBackdrop_Typeface(ItemRarity _rarity)
    {
        Sprite[] _backdrops = _current._rarityBackdrops;
        return _backdrops != null && (int)_rarity < _backdrops.Length ? _backdrops[(int)_rarity] : null;
    }
}
