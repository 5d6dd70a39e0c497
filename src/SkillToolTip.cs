/*
 * Fills a skill tooltip from the ScriptableSkill in _scriptSkill: name, description, level
 * conditions, the cost tab and its value, cast time, cooldown, and for active skills whether the
 * skill scales with support, magic or strength. Update reapplies everything each frame while a
 * skill is set, always at rank 0 through Apply_SkillStats. Disable_ToolTip clears the skill, so
 * refreshing stops. Apply_SkillDecriptorInfo and Apply_ConditionRankInfo have the same body and
 * give the same result for the same rank. Tab objects are toggled only when assigned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class SkillToolTip : TooltipElement
{
    [Header("Skill ToolTip")]
    public ScriptableSkill _scriptSkill;
    
    [Space]

    [SerializeField] private GameObject _skillScaleTypeTabObject;
    /// <summary>
    /// Tab containers, each shown or hidden as a whole and each touched only when assigned.
    /// </summary>
    [SerializeField] private GameObject _passiveSkillTabObject;
    [SerializeField] private GameObject _manaCostTabObject;
    [SerializeField] private GameObject _healthCostTabObject;
    [SerializeField] private GameObject _staminaCostTabObject;
    [SerializeField] private GameObject _itemCostTabObject;
    [SerializeField] private GameObject _castTimeTabObject;
    [SerializeField] private GameObject _cooldownTabObject;
    
    [Space]

    [SerializeField] private Text  _scaleTypeText;
    [SerializeField] private Image _scaleTypeIcon;
    /// <summary>
    /// A cost Text is written whenever its tab is assigned, with no separate check, so each
    /// assigned cost tab needs its Text assigned too.
    /// </summary>
    [SerializeField] private Text  _manaCost;
    [SerializeField] private Text  _healthCost;
    [SerializeField] private Text  _staminaCost;
    [SerializeField] private Image _itemIcon;
    [SerializeField] private Text  _itemCost;
    
    [Space]

    [SerializeField] private Text _castTime;
    [SerializeField] private Text _coolDown;
    /// <summary>
    /// Written on every apply without a null check, so it must be assigned.
    /// </summary>
    [SerializeField] private Text _skillConditionsListing;
    
    [Space]
    
    public bool _displayNextRankInfo;

    public SkillStruct _skillStruct;
    
    /// <summary>
    /// Runs the base tooltip update first, then refreshes from the skill every frame.
    /// </summary>
    public override void Update()
    {
        base.Update();
        
        if (_scriptSkill != null) Apply_SkillStats();
    }

    /// <summary>
    /// Clearing the skill stops Update from refreshing a tooltip that is no longer shown.
    /// </summary>
    public override void Disable_ToolTip()
    {
        base.Disable_ToolTip();
        _scriptSkill = null;
    }

    /// <summary>
    /// Rank 0 means a skill with _useUpgradeCost computes a cost of 0 here, so no cost tab is shown
    /// when the tooltip is refreshed from Update.
    /// </summary>
    public void Apply_SkillStats()
    {
        Apply_SkillDecriptorInfo(0);
    }
    
    /// <summary>
    /// Sets every tooltip element for the given rank. _scriptSkill must be non-null, because it is
    /// read with no check.
    /// </summary>
    public void Apply_SkillDecriptorInfo(int _rank)
    {
        if (_toolTipName != null) _toolTipName.text = _scriptSkill._skillName;
        
        if (_toolTipDescription != null) _toolTipDescription.text = _scriptSkill._skillDescription;

        // The conditions line ends with a newline when level restrictions apply. Otherwise it is
        // cleared, so text from the previously shown skill does not stay.
        if (_scriptSkill._useSkillLevelRestrictions)
        {
            _skillConditionsListing.text = _scriptSkill._levelConditionDescription + "\n";
        }
        else
        {
            _skillConditionsListing.text = "";
        }
        
        // PASSIVE / ACTIVE SKILL DISPLAY BHAV
        if (_scriptSkill._skillType == SkillType.SKL_Passive)
        {
            // Passive skills show only the passive tab and hide every cost, cast and cooldown tab,
            // so no cost is computed for them.
            if (_passiveSkillTabObject != null)   _passiveSkillTabObject.SetActive(true);

            if (_manaCostTabObject != null)       _manaCostTabObject.SetActive(false);
            if (_healthCostTabObject != null)     _healthCostTabObject.SetActive(false);
            if (_staminaCostTabObject != null)    _staminaCostTabObject.SetActive(false);
            if (_itemCostTabObject != null)       _itemCostTabObject.SetActive(false);
            if (_castTimeTabObject != null)       _castTimeTabObject.SetActive(false);
            if (_cooldownTabObject != null)       _cooldownTabObject.SetActive(false);
        }
        else
        {
            if (_passiveSkillTabObject != null)   _passiveSkillTabObject.SetActive(false);
            
            // Display cost string
            {
                // With _useUpgradeCost the cost grows with rank: a base cost of 15 gives 30 at
                // rank 2 and 0 at rank 0. Without it, the base cost is shown at every rank.
                int _costIndex = _scriptSkill._useUpgradeCost ? Mathf.RoundToInt((int)_scriptSkill._baseCost * _rank) : (int)_scriptSkill._baseCost;
                
                // A cost of 0 hides all four cost tabs, while cast time and cooldown are still
                // handled below.
                if (_costIndex == 0)
                {
                    if (_manaCostTabObject != null)       _manaCostTabObject.SetActive(false);
                    if (_healthCostTabObject != null)     _healthCostTabObject.SetActive(false);
                    if (_staminaCostTabObject != null)    _staminaCostTabObject.SetActive(false);
                    if (_itemCostTabObject != null)       _itemCostTabObject.SetActive(false);
                }
                else
                {
                    // Each case shows its own tab and hides the other three, but only when its own
                    // tab is assigned. If that tab is missing, or the cost stat matches no case,
                    // the cost tabs keep the state the previous refresh left.
                    switch (_scriptSkill._costStat)
                    {
                        case CostStat.COST_Mana:
                            
                            if (_manaCostTabObject != null)
                            {
                                _manaCostTabObject.SetActive(true);
                                _manaCost.text = _costIndex.ToString();
                            
                                if (_healthCostTabObject != null)     _healthCostTabObject.SetActive(false);
                                if (_staminaCostTabObject != null)    _staminaCostTabObject.SetActive(false);
                                if (_itemCostTabObject != null)       _itemCostTabObject.SetActive(false);
                            }
                            break;
                        
                        case CostStat.COST_Health:
                            
                            if (_healthCostTabObject != null)
                            {
                                _healthCostTabObject.SetActive(true);
                                _healthCost.text = _costIndex.ToString();
                            
                                if (_manaCostTabObject != null)       _manaCostTabObject.SetActive(false);
                                if (_staminaCostTabObject != null)    _staminaCostTabObject.SetActive(false);
                                if (_itemCostTabObject != null)       _itemCostTabObject.SetActive(false);
                            }
                            break;
                        
                        case CostStat.COST_Stamina:
                            
                            if (_staminaCostTabObject != null)
                            {
                                _staminaCostTabObject.SetActive(true);
                                _staminaCost.text = _costIndex.ToString();
                            
                                if (_manaCostTabObject != null)       _manaCostTabObject.SetActive(false);
                                if (_healthCostTabObject != null)     _healthCostTabObject.SetActive(false);
                                if (_itemCostTabObject != null)       _itemCostTabObject.SetActive(false);
                            }
                            break;
                        
                        case CostStat.COST_Item:

                            if (_itemCostTabObject != null)
                            {
                                _itemCostTabObject.SetActive(true);
                                _itemCost.text = _costIndex.ToString();

                                // Item costs also show the icon of the item the skill consumes.
                                if (_itemIcon != null) _itemIcon.sprite = _scriptSkill._skillItemCost._itemIcon;
                            
                                if (_manaCostTabObject != null)       _manaCostTabObject.SetActive(false);
                                if (_healthCostTabObject != null)     _healthCostTabObject.SetActive(false);
                                if (_staminaCostTabObject != null)    _staminaCostTabObject.SetActive(false);
                            }
                            break;
                    }
                }
            }
            
            // Display cast time
            if (_scriptSkill._useCastTime)
            {
                // The time is shown as the raw value with an s suffix, so 1.5 appears as 1.5s.
                if (_castTime != null) _castTime.text = _scriptSkill._castingTime + "s";
                if (_castTimeTabObject != null)       _castTimeTabObject.SetActive(true);
            }
            else
            {
                // The text is left unchanged when the tab is hidden, so it keeps the value from
                // the last skill that had a cast time.
                if (_castTimeTabObject != null)       _castTimeTabObject.SetActive(false);
            }
            
            // Display cooldown time
            if (_scriptSkill._useCooldown)
            {
                // Same pattern as cast time, using _cooldownTime.
                if (_coolDown != null) _coolDown.text = _scriptSkill._cooldownTime + "s";
                if (_cooldownTabObject != null)       _cooldownTabObject.SetActive(true);
            }
            else
            {
                if (_cooldownTabObject != null)       _cooldownTabObject.SetActive(false);
            }
        }
        
        // Skill Scaling Type Display
        if (_scriptSkill._skillType == SkillType.SKL_Active)
        {
            // Only SKL_Active skills show the scaling tab. Any other non-passive type gets cost,
            // cast and cooldown tabs but no scaling tab.
            if (_skillScaleTypeTabObject != null) _skillScaleTypeTabObject.SetActive(true);
            
            if (_scriptSkill._scalePower == ScalePower.SCL_Support)
            {
                if (_scaleTypeText != null) _scaleTypeText.text = "Support";
                // Icons are looked up in AssetManager's skill assets by the ScalePower value cast
                // to int, so that array must reach the support, magic and strength values.
                if (_scaleTypeIcon != null) _scaleTypeIcon.sprite = AssetManager._current._skillAssets[(int)(ScalePower.SCL_Support)]._ico;
            }
            else
            {
                // A non-support skill chooses between magic and strength from _isMagicScaling, not
                // from its _scalePower value.
                if (_scriptSkill._isMagicScaling)
                {
                    if (_scaleTypeText != null) _scaleTypeText.text = "Magic";
                    if (_scaleTypeIcon != null) _scaleTypeIcon.sprite = AssetManager._current._skillAssets[(int)(ScalePower.SCL_Magic)]._ico;
                }
                else
                {
                    if (_scaleTypeText != null) _scaleTypeText.text = "Strength";
                    if (_scaleTypeIcon != null) _scaleTypeIcon.sprite = AssetManager._current._skillAssets[(int)(ScalePower.SCL_Strength)]._ico;
                }
            }
        }
        else
        {
            // Passive and other non-active skills hide the scaling tab, so a previous active
            // skill's scaling does not stay visible.
            if (_skillScaleTypeTabObject != null) _skillScaleTypeTabObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Repeats the steps of Apply_SkillDecriptorInfo line for line. It shows the given rank's cost
    /// alongside the same fixed fields and also needs a non-null _scriptSkill.
    /// </summary>
    public void Apply_ConditionRankInfo(int _rank)
    {
        if (_toolTipName != null) _toolTipName.text = _scriptSkill._skillName;
        
        if (_toolTipDescription != null) _toolTipDescription.text = _scriptSkill._skillDescription;

        if (_scriptSkill._useSkillLevelRestrictions)
        {
            _skillConditionsListing.text = _scriptSkill._levelConditionDescription + "\n";
        }
        else
        {
            _skillConditionsListing.text = "";
        }
        
        // PASSIVE / ACTIVE SKILL DISPLAY BHAV
        if (_scriptSkill._skillType == SkillType.SKL_Passive)
        {
            // As above, passive skills hide all cost, cast and cooldown tabs.
            if (_passiveSkillTabObject != null)   _passiveSkillTabObject.SetActive(true);

            if (_manaCostTabObject != null)       _manaCostTabObject.SetActive(false);
            if (_healthCostTabObject != null)     _healthCostTabObject.SetActive(false);
            if (_staminaCostTabObject != null)    _staminaCostTabObject.SetActive(false);
            if (_itemCostTabObject != null)       _itemCostTabObject.SetActive(false);
            if (_castTimeTabObject != null)       _castTimeTabObject.SetActive(false);
            if (_cooldownTabObject != null)       _cooldownTabObject.SetActive(false);
        }
        else
        {
            if (_passiveSkillTabObject != null)   _passiveSkillTabObject.SetActive(false);
            
            // Display cost string
            {
                // With _useUpgradeCost, rank 1 shows exactly the base cost, and a base cost of 10
                // shows 30 at rank 3.
                int _costIndex = _scriptSkill._useUpgradeCost ? Mathf.RoundToInt((int)_scriptSkill._baseCost * _rank) : (int)_scriptSkill._baseCost;
                
                if (_costIndex == 0)
                {
                    if (_manaCostTabObject != null)       _manaCostTabObject.SetActive(false);
                    if (_healthCostTabObject != null)     _healthCostTabObject.SetActive(false);
                    if (_staminaCostTabObject != null)    _staminaCostTabObject.SetActive(false);
                    if (_itemCostTabObject != null)       _itemCostTabObject.SetActive(false);
                }
                else
                {
                    // A missing tab for the selected cost stat leaves all cost tabs in their
                    // previous state, exactly as in the other method.
                    switch (_scriptSkill._costStat)
                    {
                        case CostStat.COST_Mana:
                            
                            if (_manaCostTabObject != null)
                            {
                                _manaCostTabObject.SetActive(true);
                                _manaCost.text = _costIndex.ToString();
                            
                                if (_healthCostTabObject != null)     _healthCostTabObject.SetActive(false);
                                if (_staminaCostTabObject != null)    _staminaCostTabObject.SetActive(false);
                                if (_itemCostTabObject != null)       _itemCostTabObject.SetActive(false);
                            }
                            break;
                        
                        case CostStat.COST_Health:
                            
                            if (_healthCostTabObject != null)
                            {
                                _healthCostTabObject.SetActive(true);
                                _healthCost.text = _costIndex.ToString();
                            
                                if (_manaCostTabObject != null)       _manaCostTabObject.SetActive(false);
                                if (_staminaCostTabObject != null)    _staminaCostTabObject.SetActive(false);
                                if (_itemCostTabObject != null)       _itemCostTabObject.SetActive(false);
                            }
                            break;
                        
                        case CostStat.COST_Stamina:
                            
                            if (_staminaCostTabObject != null)
                            {
                                _staminaCostTabObject.SetActive(true);
                                _staminaCost.text = _costIndex.ToString();
                            
                                if (_manaCostTabObject != null)       _manaCostTabObject.SetActive(false);
                                if (_healthCostTabObject != null)     _healthCostTabObject.SetActive(false);
                                if (_itemCostTabObject != null)       _itemCostTabObject.SetActive(false);
                            }
                            break;
                        
                        case CostStat.COST_Item:

                            if (_itemCostTabObject != null)
                            {
                                _itemCostTabObject.SetActive(true);
                                _itemCost.text = _costIndex.ToString();

                                // The item icon is set only when both the item tab and the icon
                                // Image are assigned.
                                if (_itemIcon != null) _itemIcon.sprite = _scriptSkill._skillItemCost._itemIcon;
                            
                                if (_manaCostTabObject != null)       _manaCostTabObject.SetActive(false);
                                if (_healthCostTabObject != null)     _healthCostTabObject.SetActive(false);
                                if (_staminaCostTabObject != null)    _staminaCostTabObject.SetActive(false);
                            }
                            break;
                    }
                }
            }
            
            // Display cast time
            if (_scriptSkill._useCastTime)
            {
                // Cast time text is written even if its tab object is not assigned, as long as the
                // Text itself is.
                if (_castTime != null) _castTime.text = _scriptSkill._castingTime + "s";
                if (_castTimeTabObject != null)       _castTimeTabObject.SetActive(true);
            }
            else
            {
                if (_castTimeTabObject != null)       _castTimeTabObject.SetActive(false);
            }
            
            // Display cooldown time
            if (_scriptSkill._useCooldown)
            {
                // Cooldown text follows the same rule: written when the Text exists, hidden only
                // through its tab.
                if (_coolDown != null) _coolDown.text = _scriptSkill._cooldownTime + "s";
                if (_cooldownTabObject != null)       _cooldownTabObject.SetActive(true);
            }
            else
            {
                if (_cooldownTabObject != null)       _cooldownTabObject.SetActive(false);
            }
        }
        
        // Skill Scaling Type Display
        if (_scriptSkill._skillType == SkillType.SKL_Active)
        {
            if (_skillScaleTypeTabObject != null) _skillScaleTypeTabObject.SetActive(true);
            
            if (_scriptSkill._scalePower == ScalePower.SCL_Support)
            {
                if (_scaleTypeText != null) _scaleTypeText.text = "Support";
                // Support skills always show the support label and icon, whatever _isMagicScaling
                // holds.
                if (_scaleTypeIcon != null) _scaleTypeIcon.sprite = AssetManager._current._skillAssets[(int)(ScalePower.SCL_Support)]._ico;
            }
            else
            {
                if (_scriptSkill._isMagicScaling)
                {
                    if (_scaleTypeText != null) _scaleTypeText.text = "Magic";
                    if (_scaleTypeIcon != null) _scaleTypeIcon.sprite = AssetManager._current._skillAssets[(int)(ScalePower.SCL_Magic)]._ico;
                }
                else
                {
                    if (_scaleTypeText != null) _scaleTypeText.text = "Strength";
                    if (_scaleTypeIcon != null) _scaleTypeIcon.sprite = AssetManager._current._skillAssets[(int)(ScalePower.SCL_Strength)]._ico;
                }
            }
        }
        else
        {
            // Non-active skills hide the scaling tab here as well.
            if (_skillScaleTypeTabObject != null) _skillScaleTypeTabObject.SetActive(false);
        }
    }
}
