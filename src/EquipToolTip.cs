/*
 * Equipment tooltip that, each frame while it has an ItemData, turns that item's raw stats into
 * the numbers shown, fills the class and level requirement rows and colours the icon background by
 * rarity. Update keeps the cached equipment and a separately built ItemData from the last pass,
 * and calls Apply_EquipStats only when they differ from the current item, so the stat math runs
 * once per change rather than every frame. Apply_EquipStats runs its local Apply_StatIncrease to
 * scale each stat by rarity and element and to add accessory bonuses for Unique and Legendary
 * items. It then writes the counters, toggles the stat rows and, for gamble items, shows a vendor
 * value. ToolTipManager and Disable_ToolTip clear the cache to force a fresh pass.
 */
using UnityEngine;
using UnityEngine.UI;


public class EquipToolTip : TooltipElement
{
    /// <summary>
    /// Reassigned from _setItemData._eData at the start of every Update while _setItemData is set,
    /// so a value assigned here from outside holds only until the next frame that has item data.
    /// </summary>
    [HideInInspector] public ScriptableEquipment _setScriptEquip;

    /// <summary>
    /// Equipment seen on the last stats pass; null means no pass has run yet, which makes Update
    /// rebuild everything on the next frame.
    /// </summary>
    public ScriptableEquipment _cachedCompareEquip;

    /// <summary>
    /// ItemData built from the item at the last stats pass; its ToSimpleString is compared with the
    /// current item's to spot changes to the same equipment.
    /// </summary>
    public ItemData _cachedCompareItemData;
    
    [Header("Equip ToolTip")]
    public ItemData _setItemData;

    /// <summary>
    /// Result of the last Apply_StatIncrease run; every displayed counter is read from here.
    /// </summary>
    public StatStruct _statStruct;

    [SerializeField] public  Sprite _gambleIco_gear;
    [SerializeField] private  Image _equipIconBackground;
    [SerializeField] public Image _equippedIcon;

    [SerializeField] private Image _errorIcon;
    
    [SerializeField] public Text _equipToolTipType;
    [SerializeField] public Text _equipWeaponDamageType;
    [SerializeField] public Text _equipElementText;
    [SerializeField] public Image _damageTypeIcon;
    [SerializeField] public Image _equipElementalTypeIcon;
    [SerializeField] public Text _equipClassRequirement;
    [SerializeField] public Image _classRequirementIcon;
    [SerializeField] public Text _equipLevelRequirement;
    [SerializeField] public Text _equipStatsDisplay;
    
    [Space]

    [SerializeField] private GameObject _lvlRequirementTab;
    [SerializeField] private GameObject _weaponDamageTypeTab;
    [SerializeField] private GameObject _classRequirementTab;
    [SerializeField] private GameObject _compareEquipTextTab;

    [Header("Equip Stat Display")]
    [SerializeField] public GameObject _statDisplayTab;
    
    [SerializeField] private GameObject _attackPowerCell;
    [SerializeField] private GameObject _dexPowerCell;
    [SerializeField] private GameObject _magicPowerCell;
    [SerializeField] private GameObject _criticalCell;
    [SerializeField] private GameObject _mgkCritCell;
    
    [SerializeField] private GameObject _maxHealthCell;
    [SerializeField] private GameObject _maxManaCell;
    [SerializeField] private GameObject _maxStaminaCell;
    
    [SerializeField] private GameObject _evasionCell;
    [SerializeField] private GameObject _defenseCell;
    [SerializeField] private GameObject _mgkDefenseCell;
    
    [SerializeField] private Text _attackPowerTag;
    [SerializeField] private Text _attackPowerCounter;
    
    [SerializeField] private Text _dexPowerTag;
    [SerializeField] private Text _dexPowerCounter;
    
    [SerializeField] private Text _magicPowerTag;
    [SerializeField] private Text _magicPowerCounter;
    
    [SerializeField] private Text _criticalTag;
    [SerializeField] private Text _criticalCounter;

    [SerializeField] private Text _magicCriticalTag;
    [SerializeField] private Text _magicCriticalCounter;

    [SerializeField] private Text _maxHealthTag;
    [SerializeField] private Text _maxHealthCounter;
    
    [SerializeField] private Text _maxManaTag;
    [SerializeField] private Text _maxManaCounter;
    
    [SerializeField] private Text _maxStaminaTag;
    [SerializeField] private Text _maxStaminaCounter;
    
    [SerializeField] private Text _evasionTag;
    [SerializeField] private Text _evasionCounter;
    
    [SerializeField] private Text _defenseTag;
    [SerializeField] private Text _defenseCounter;
    
    [SerializeField] private Text _magicDefenseTag;
    [SerializeField] private Text _magicDefenseCounter;

    [Space]
    
    [SerializeField] private GameObject _vendorValueTab;
    [SerializeField] private Text _vendorValueCounter;
    
    /// <summary>
    /// Set by ToolTipManager; it swaps the icon background to _gambleIco_gear and is the only case
    /// in which a vendor value is computed and shown.
    /// </summary>
    public bool _isGambleItem;
    /// <summary>
    /// Only the gamble path assigns this, so it keeps its last number while non-gamble items are
    /// shown.
    /// </summary>
    public int _vendorValue;
    
    /// <summary>
    /// Runs after the base cursor-following step; with no item data nothing else happens this
    /// frame.
    /// </summary>
    public override void Update()
    {
        base.Update();
        
        if (_setItemData != null)
        {
            // The equipment asset is always taken from the item data, so the tooltip describes the
            // item currently set.
            _setScriptEquip = _setItemData._eData;

            if (_setScriptEquip != null)
            {
                if (_isGambleItem) _equipIconBackground.sprite = _gambleIco_gear;
                
                if (_cachedCompareEquip != null)
                {
                    if (_cachedCompareEquip != _setItemData._item)
                    {
                        Debug.Log(_setItemData._item.name + " vs " + _cachedCompareEquip.name);
                        Apply_EquipStats(_setScriptEquip, _setItemData);
                        _cachedCompareEquip = _setItemData._eData;
                    }
                    else
                    {
                        // With the same equipment, a difference in the ToSimpleString text of the
                        // cached and current ItemData still forces a rebuild, so edits to an item
                        // that keeps its equipment are shown.
                        if (_cachedCompareItemData.ToSimpleString() != _setItemData.ToSimpleString())
                        {
                            Debug.Log(_cachedCompareItemData.ToSimpleString() + " vs " + _setItemData.ToSimpleString());
                            Apply_EquipStats(_setScriptEquip, _setItemData);
                            // A new ItemData built from the current one is stored rather than the
                            // same reference, so the next frame compares against the state at this
                            // rebuild.
                            _cachedCompareItemData = new ItemData(_setItemData);
                        }
                    }
                }
                else
                {
                    // First frame after the cache was cleared: always rebuild and fill both caches
                    // so later frames can skip the work.
                    Apply_EquipStats(_setScriptEquip, _setItemData);
                    _cachedCompareEquip = _setItemData._eData;
                    _cachedCompareItemData = new ItemData(_setItemData);
                }

                // Shown as "Level N"; for example an _equipmentLevel of 12 displays "Level 12".
                int reqLevel = _setScriptEquip._equipmentLevel;

                // The rarity's enum value indexes InGameUI's colour array, so that array needs an
                // entry for every ItemRarity value up to Legendary.
                if (_equipIconBackground != null) _equipIconBackground.color = InGameUI._current._itemRarityColors[(int)(_setItemData._itemRarity)];

                // CLASS REQUIREMENT DISPLAY
                if (_setScriptEquip._classRequirement == null)
                {
                    // Equipment with no class requirement hides the whole tab instead of showing
                    // empty text.
                    _classRequirementTab.SetActive(false);
                }
                else
                {
                    _classRequirementTab.SetActive(true);

                    // Icon and class name come from the required class asset; each is skipped when
                    // its UI reference is unassigned, while the tab itself is toggled without a
                    // check.
                    if (_classRequirementIcon != null) _classRequirementIcon.sprite = _setScriptEquip._classRequirement.baseIcon;
                    if (_equipClassRequirement != null) _equipClassRequirement.text = _setScriptEquip._classRequirement._className;
                }

                // LEVEL REQUIRMENT DISPLAY
                if (_equipLevelRequirement != null) _equipLevelRequirement.text = ("Level " + reqLevel);
            }
        }
    }

    // Element of an item: its weapon's or shield's combat element (by name); neutral when it has none.
    public static Element_Database.Type ElementOf(ItemData _item)
    {
        // Weapons supply _combatElement and shields _elementType; any other item, or a missing
        // element asset, ends up Neutral.
        ScriptableCombatElement _element = _item._item is ScriptableWeapon _weapon ? _weapon._combatElement : _item._item is ScriptableShield _shield ? _shield._elementType : null;
        // Parsing ignores case, so an element named "holy" still maps to Holy; a name matching no
        // enum member also falls back to Neutral.
        return _element != null && System.Enum.TryParse(_element._elementName, true, out Element_Database.Type _type) ? _type : Element_Database.Type.Neutral;
    }

    /// <summary>
    /// Clearing _cachedCompareEquip makes the next Update take the first-time branch and rebuild
    /// the stats for whatever item is set then.
    /// </summary>
    public override void Disable_ToolTip()
    {
        base.Disable_ToolTip();
        _setScriptEquip = null;
        _cachedCompareEquip = null;
    }

    /// <summary>
    /// Callers pass the equipment and its ItemData; rarity and buff tag are read once here and
    /// captured by the local Apply_StatIncrease below.
    /// </summary>
    public void Apply_EquipStats(ScriptableEquipment _scriptEquip, ItemData _itemData)
    {
        ItemRarity itemRarity = _itemData._itemRarity;
        string modifierTag = _itemData._itemBuff;
        
        // The local function is called before its declaration, which C# allows, and it reads
        // itemRarity and modifierTag assigned just above, so those two lines must stay first.
        _statStruct = Apply_StatIncrease(_statStruct, _itemData);
        
        Debug.Log("STATS: " + _statStruct._baseMaxHealth);

        // CRITICAL COUNTERS / STATS DISPLAY
        if (_attackPowerCounter != null)
        {
            // A stat of zero blanks its counter and hides its whole cell, so only the stats the
            // item changes take up rows; the same pattern repeats for each stat below.
            _attackPowerCounter.text = _statStruct._baseAttackPower != 0 ? _statStruct._baseAttackPower.ToString() : "";
            _attackPowerCell.SetActive(_statStruct._baseAttackPower != 0);
        }
        if (_dexPowerCounter != null)
        {
            _dexPowerCounter.text = _statStruct._baseDexterityPower != 0 ? _statStruct._baseDexterityPower.ToString() : "";
            _dexPowerCell.SetActive(_statStruct._baseDexterityPower != 0);
        }
        if (_magicPowerCounter != null)
        {
            _magicPowerCounter.text = _statStruct._baseMagicPower != 0 ? _statStruct._baseMagicPower.ToString() : "";
            _magicPowerCell.SetActive(_statStruct._baseMagicPower != 0);
        }
        if (_criticalCounter != null)
        {
            _criticalCounter.text = _statStruct._baseCriticalRate != 0 ? _statStruct._baseCriticalRate.ToString() : "";
            _criticalCell.SetActive(_statStruct._baseCriticalRate != 0);
        }
        if (_magicCriticalCounter != null)
        {
            _magicCriticalCounter.text = _statStruct._baseMagicCriticalRate != 0 ? _statStruct._baseMagicCriticalRate.ToString() : "";
            _mgkCritCell.SetActive(_statStruct._baseMagicCriticalRate != 0);
        }

        // RESOURCES
        if (_maxHealthCounter != null)
        {
            _maxHealthCounter.text = _statStruct._baseMaxHealth != 0 ? _statStruct._baseMaxHealth.ToString() : "";
            _maxHealthCell.SetActive(_statStruct._baseMaxHealth != 0);
        }
        if (_maxManaCounter != null)
        {
            _maxManaCounter.text = _statStruct._baseMaxMana != 0 ? _statStruct._baseMaxMana.ToString() : "";
            _maxManaCell.SetActive(_statStruct._baseMaxMana != 0);
        }
        if (_maxStaminaCounter != null)
        {
            _maxStaminaCounter.text = _statStruct._baseMaxStamina != 0 ? _statStruct._baseMaxStamina.ToString() : "";
            _maxStaminaCell.SetActive(_statStruct._baseMaxStamina != 0);
        }

        // DEFENSE STATS
        if (_evasionCounter != null)
        {
            _evasionCounter.text = _statStruct._baseEvasionRate != 0 ? _statStruct._baseEvasionRate.ToString() : "";
            _evasionCell.SetActive(_statStruct._baseEvasionRate != 0);
        }
        if (_defenseCounter != null)
        {
            _defenseCounter.text = _statStruct._baseDefensePower != 0 ? _statStruct._baseDefensePower.ToString() : "";
            _defenseCell.SetActive(_statStruct._baseDefensePower != 0);
        }
        if (_magicDefenseCounter != null)
        {
            _magicDefenseCounter.text = _statStruct._baseMagicDefensePower != 0 ? _statStruct._baseMagicDefensePower.ToString() : "";
            _mgkDefenseCell.SetActive(_statStruct._baseMagicDefensePower != 0);
        }

        // VENDOR VALUE CALCULATION
        float cachedValue = _scriptEquip._vendorCost;
        
        // Equipment types not listed in the switch keep the multiplier of 1.
        float _equipTypeMod = 1;
        // Any rarity above Common doubles the sell value.
        float _raritySellMod = _itemData._itemRarity == ItemRarity.Common ? 1 : 2;
        
        // Example: vendor cost 50 on a Rare weapon gives 50 × 1.2 × 2 = 120 after rounding; the
        // same weapon at Common gives 60.
        switch (_scriptEquip._equipType)
        {
            case (ItemEquipType.Chest): _equipTypeMod = 1f; break;
            case (ItemEquipType.Arms): _equipTypeMod = 0.8f; break;
            case (ItemEquipType.Helm): _equipTypeMod = 0.8f; break;
            case (ItemEquipType.Legs): _equipTypeMod = 0.8f; break;
            
            case (ItemEquipType.Weapon): _equipTypeMod = 1.2f; break;
            case (ItemEquipType.Ring): _equipTypeMod = 1.4f; break;
        }

        // Only gamble items show a vendor value; for others the tab is hidden and _vendorValue
        // keeps its previous number.
        if (_isGambleItem)
        {
            _vendorValue = Mathf.RoundToInt(cachedValue * _equipTypeMod * _raritySellMod);
            _vendorValueCounter.text = _vendorValue.ToString();
            _vendorValueTab.SetActive(true);
        }
        else
        {
            _vendorValueTab.SetActive(false);
        }

        // Builds each displayed stat from the raw ItemData value v as v − round(v·r) +
        // round(round(v·r)·e), where r is the rarity factor and e the element factor. A neutral
        // element gives e = 1 and returns v unchanged, while for attack 100 on a Rare (r = 0.6)
        // Fire item it is 100 − 60 + round(60 · −0.5) = 10, and on a Holy item 100 − 60 + 30 = 70.
        // Elements outside the switch use e = 0, keeping v − round(v·r).
        StatStruct Apply_StatIncrease(StatStruct _setStatStruct, ItemData _setItemData)
        {
            // rarity mod
            float _dataRarityModifier = itemRarity switch
            {
                (ItemRarity.Common) => 1f,
                (ItemRarity.Uncommon) => .8f,
                (ItemRarity.Rare) => .6f,
                (ItemRarity.Exotic) => .4f,
                (ItemRarity.Unique) => .2f,
                (ItemRarity.Legendary) => .2f,
                _ => 1f
            };

            // element mod
            float _dataElementModifier = ElementOf(_setItemData) switch
            {
                (Element_Database.Type.Neutral) => 1,
                (Element_Database.Type.Fire) => -.5f,
                (Element_Database.Type.Ice) => -.5f,
                (Element_Database.Type.Earth) => -.5f,
                (Element_Database.Type.Lightning) => -.5f,
                (Element_Database.Type.Darkness) => -.5f,
                (Element_Database.Type.Holy) => .5f,
                _ => 0,
            };
            
            // apply rarity / element modifications
            _setStatStruct._baseAttackPower = _setItemData._attackPower - Mathf.RoundToInt(_setItemData._attackPower * _dataRarityModifier) + Mathf.RoundToInt(Mathf.RoundToInt(_setItemData._attackPower * _dataRarityModifier) * _dataElementModifier);
            // Same formula as the attack-power line, repeated for each remaining stat with its own
            // ItemData field.
            _setStatStruct._baseDexterityPower = _setItemData._dexPower - Mathf.RoundToInt(_setItemData._dexPower * _dataRarityModifier) + Mathf.RoundToInt(Mathf.RoundToInt(_setItemData._dexPower * _dataRarityModifier) * _dataElementModifier);
            _setStatStruct._baseMagicPower = _setItemData._magicPower - Mathf.RoundToInt(_setItemData._magicPower * _dataRarityModifier) + Mathf.RoundToInt(Mathf.RoundToInt(_setItemData._magicPower * _dataRarityModifier) * _dataElementModifier);
            _setStatStruct._baseCriticalRate = _setItemData._critPower - Mathf.RoundToInt(_setItemData._critPower * _dataRarityModifier) + Mathf.RoundToInt(Mathf.RoundToInt(_setItemData._critPower * _dataRarityModifier) * _dataElementModifier);
            _setStatStruct._baseMagicCriticalRate = _setItemData._mgkCritPower - Mathf.RoundToInt(_setItemData._mgkCritPower * _dataRarityModifier) + Mathf.RoundToInt(Mathf.RoundToInt(_setItemData._mgkCritPower * _dataRarityModifier) * _dataElementModifier);
            _setStatStruct._baseMaxHealth = _setItemData._maxHealth - Mathf.RoundToInt(_setItemData._maxHealth * _dataRarityModifier) + Mathf.RoundToInt(Mathf.RoundToInt(_setItemData._maxHealth * _dataRarityModifier) * _dataElementModifier);
            _setStatStruct._baseMaxMana = _setItemData._maxMana - Mathf.RoundToInt(_setItemData._maxMana * _dataRarityModifier) + Mathf.RoundToInt(Mathf.RoundToInt(_setItemData._maxMana * _dataRarityModifier) * _dataElementModifier);
            _setStatStruct._baseMaxStamina = _setItemData._maxStamina - Mathf.RoundToInt(_setItemData._maxStamina * _dataRarityModifier) + Mathf.RoundToInt(Mathf.RoundToInt(_setItemData._maxStamina * _dataRarityModifier) * _dataElementModifier);
            _setStatStruct._baseEvasionRate = _setItemData._evasionRate - Mathf.RoundToInt(_setItemData._evasionRate * _dataRarityModifier) + Mathf.RoundToInt(Mathf.RoundToInt(_setItemData._evasionRate * _dataRarityModifier) * _dataElementModifier);
            _setStatStruct._baseDefensePower = _setItemData._defensePower - Mathf.RoundToInt(_setItemData._defensePower * _dataRarityModifier) + Mathf.RoundToInt(Mathf.RoundToInt(_setItemData._defensePower * _dataRarityModifier) * _dataElementModifier);
            _setStatStruct._baseMagicDefensePower = _setItemData._magicDefensePower - Mathf.RoundToInt(_setItemData._magicDefensePower * _dataRarityModifier) + Mathf.RoundToInt(Mathf.RoundToInt(_setItemData._magicDefensePower * _dataRarityModifier) * _dataElementModifier);

            
            // flat modifications (rare / unique / legendary)
            if (itemRarity >= ItemRarity.Rare)
            {
                // Unique and Legendary items add the full stat block of the ModifierAccessory
                // named by the item's buff tag; Rare and Exotic get no flat bonus.
                switch (itemRarity)
                {
                    case ItemRarity.Unique:
                        // An empty tag skips the lookup, leaving only the scaled stats.
                        if (modifierTag != "")
                        {
                            // The accessory is looked up by tag each time the stats are rebuilt,
                            // and all eleven of its stat fields are added on top of the scaled
                            // values.
                            ModifierAccessory _modifierScript = GameManager._current.Find_ModifierAccessory(modifierTag);

                            _setStatStruct._baseAttackPower += _modifierScript._modifierStats._baseAttackPower;
                            _setStatStruct._baseDexterityPower += _modifierScript._modifierStats._baseDexterityPower;
                            _setStatStruct._baseMagicPower += _modifierScript._modifierStats._baseMagicPower;
                            _setStatStruct._baseCriticalRate += _modifierScript._modifierStats._baseCriticalRate;
                            _setStatStruct._baseMagicCriticalRate += _modifierScript._modifierStats._baseMagicCriticalRate;
                            _setStatStruct._baseMaxHealth += _modifierScript._modifierStats._baseMaxHealth;
                            _setStatStruct._baseMaxMana += _modifierScript._modifierStats._baseMaxMana;
                            _setStatStruct._baseMaxStamina += _modifierScript._modifierStats._baseMaxStamina;
                            _setStatStruct._baseEvasionRate += _modifierScript._modifierStats._baseEvasionRate;
                            _setStatStruct._baseDefensePower += _modifierScript._modifierStats._baseDefensePower;
                            _setStatStruct._baseMagicDefensePower += _modifierScript._modifierStats._baseMagicDefensePower;
                        }

                        break;
                    
                    case ItemRarity.Legendary:
                        if (modifierTag != "")
                        {
                            // Legendary applies exactly the same accessory addition as Unique.
                            ModifierAccessory _modifierScript = GameManager._current.Find_ModifierAccessory(modifierTag);
                            
                            _setStatStruct._baseAttackPower += _modifierScript._modifierStats._baseAttackPower;
                            _setStatStruct._baseDexterityPower += _modifierScript._modifierStats._baseDexterityPower;
                            _setStatStruct._baseMagicPower += _modifierScript._modifierStats._baseMagicPower;
                            _setStatStruct._baseCriticalRate += _modifierScript._modifierStats._baseCriticalRate;
                            _setStatStruct._baseMagicCriticalRate += _modifierScript._modifierStats._baseMagicCriticalRate;
                            _setStatStruct._baseMaxHealth += _modifierScript._modifierStats._baseMaxHealth;
                            _setStatStruct._baseMaxMana += _modifierScript._modifierStats._baseMaxMana;
                            _setStatStruct._baseMaxStamina += _modifierScript._modifierStats._baseMaxStamina;
                            _setStatStruct._baseEvasionRate += _modifierScript._modifierStats._baseEvasionRate;
                            _setStatStruct._baseDefensePower += _modifierScript._modifierStats._baseDefensePower;
                            _setStatStruct._baseMagicDefensePower += _modifierScript._modifierStats._baseMagicDefensePower;
                        }

                        break;
                }
            }

            // final fail-safe 
            if (itemRarity == ItemRarity.Common)
            {
                // Common items bypass all scaling and bonuses: whatever was computed above is
                // replaced by the raw ItemData values.
                _setStatStruct._baseAttackPower = _setItemData._attackPower;
                _setStatStruct._baseDexterityPower = _setItemData._dexPower;
                _setStatStruct._baseMagicPower = _setItemData._magicPower;
                _setStatStruct._baseCriticalRate = _setItemData._critPower;
                _setStatStruct._baseMagicCriticalRate = _setItemData._mgkCritPower;
                _setStatStruct._baseMaxHealth = _setItemData._maxHealth;
                _setStatStruct._baseMaxMana = _setItemData._maxMana;
                _setStatStruct._baseMaxStamina = _setItemData._maxStamina;
                _setStatStruct._baseEvasionRate = _setItemData._evasionRate;
                _setStatStruct._baseDefensePower = _setItemData._defensePower;
                _setStatStruct._baseMagicDefensePower = _setItemData._magicDefensePower;
            }
            
            // The caller stores the result into _statStruct before any counter is written.
            return _setStatStruct;
        }
    }
}
