/*
 * Shows the local player's current target in the target info panel. Each LateUpdate, once MainGUI
 * is initialized and the selection value is 1, it fills in the name, a smoothed health bar, the
 * element icon, condition icons, and level and defense. These come from _setStatusEntityTarget and
 * _cachedCreepTarget. It then rereads the main player's targeted entity to set those two fields
 * for the next frame. Condition icons are rebuilt only when the number of applied conditions
 * differs from the cached copy. Any other selection value clears the target and hides the panel.
 */
using Mirror;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TMPro;
using System.Linq;
[RequireComponent(typeof(MainGUI))]
public class TargetInfoDisplayManager : MonoBehaviour
{
    public static TargetInfoDisplayManager _current;

    // Local
    public Creep _cachedCreepTarget;

    [Header("Target Info Display")]
    public StatusEntity  _setStatusEntityTarget;
    [SerializeField]
    public Transform       _conditionIconContent;
    [SerializeField]
    public GameObject      _conditionIconPrefab;

    /// <summary>
    /// Icon entries built for the current condition grid; Clear_ConditionGrid replaces this list
    /// and deletes their objects.
    /// </summary>
    public List<ConditionListDataEntry> _conditionDataEntries = new List<ConditionListDataEntry>();
    /// <summary>
    /// A copy of the target's conditions, compared by count only to decide when to rebuild the
    /// grid.
    /// </summary>
    public List<ConditionData> _cachedConditionData = new List<ConditionData>();
 
    [Space]
    [SerializeField]
    public CanvasGroup      _displayGroup;
    [SerializeField]
    public CanvasGroup      _targetElementIconGroup;
    [Space]
    [SerializeField]
    public Text             _targetNameField;
    [SerializeField]
    public Text             _targetLevelCounter;
    [SerializeField]
    public Text             _targetDefenseCounter;
    [SerializeField]
    public Text             _targetMagicDefenseCounter;
    [SerializeField]
    public Color            _lowDefColor;
    [SerializeField]
    public Image            _targetHealthFill;
    [SerializeField]
    public Image            _targetElementIcon;
    public float            _healthFillAmount;

    [SerializeField]
    public Sprite[]         _elementIconSprites = new Sprite[0];   // element icon per creep damage type

    public void Awake (){
        _current = this;
    }

    public void LateUpdate(){

        // Nothing is shown before MainGUI finishes initializing.
        if(!GetComponent<MainGUI>().IsInitialized()) return;

        Handle_TargetInfoDisplay();
    }

    public void Handle_TargetInfoDisplay(){
        if(GetComponent<MainGUI>().GetSelectUIVal() == 1){

            // Details fill in only while the tab canvas is at least partly visible and a target is
            // set.
            if(GetComponent<MainGUI>()._tabCanvasGroup.alpha > 0f && _setStatusEntityTarget != null){
                
                // Fill
                _healthFillAmount = (float)_setStatusEntityTarget.GetCurrentHealthVal() / (float)(_setStatusEntityTarget._pStats != null ? _setStatusEntityTarget._pStats.Stat_Health : Mathf.Max(1, _setStatusEntityTarget._statStruct._maxHealth));

                // Styling
                _targetNameField.text = _setStatusEntityTarget.masterEntityName;
                
                // The ratio above uses the player's Stat_Health when the target has PlayerStats.
                // Otherwise it uses max health floored at 1, so a zero max cannot divide by zero.
                // A target at 30 of 120 gives 0.25, and the bar lerps toward it at rate 24.
                _targetHealthFill.fillAmount = Mathf.Lerp(_targetHealthFill.fillAmount, _healthFillAmount, 24f * Time.deltaTime);

                // Element Icon
                if(_cachedCreepTarget != null) { 
                    // A damage type past the end of the sprite array yields no sprite instead of
                    // an index error.
                    _targetElementIcon.sprite = (int)_cachedCreepTarget._creepDamageType < _elementIconSprites.Length ? _elementIconSprites[(int)_cachedCreepTarget._creepDamageType] : null;
                    _targetElementIcon.color = Color.white;
                }else{
                    _targetElementIcon.sprite = null;
                    // With no creep target the icon is made fully transparent.
                    _targetElementIcon.color = new Color(0,0,0,0);
                }

                // Condition Icon Redisplay Layout
                if(_setStatusEntityTarget._appliedConditions != null && _setStatusEntityTarget._appliedConditions.Count != _cachedConditionData.Count){

                    // Clear
                    Clear_ConditionGrid();

                    // The target's list is copied so the cached count stays fixed until the next
                    // rebuild. Swapping one condition for another keeps the count the same and
                    // does not trigger a rebuild.
                    _cachedConditionData = new List<ConditionData>(_setStatusEntityTarget._appliedConditions);

                    // Display
                    if(_cachedConditionData != null){
                        for (int i = 0; i < _cachedConditionData.Count; i++){
                            Add_ConditionListEntry(_cachedConditionData[i]);
                        }
                    }
                }

                // Unique attributes against other players
                if(_cachedCreepTarget != null) { 
                    _targetElementIconGroup.alpha = 1f;
                    _targetLevelCounter.text = "" + _cachedCreepTarget._creepLevel;

                    // The shown DEF is the creep's base defense plus the weapon defense bonuses
                    // summed over the main player's equipped items. A base of 10 with equipped
                    // bonuses 3 and 2 shows 13; MDF is built the same way from magic bonuses.
                    var ttlDef = _cachedCreepTarget._scriptCreep._creepStatStruct._defense 
                    + (Player._mainPlayer != null ? Player._mainPlayer._pEquipment._equips.Values.Sum(_e => _e._item != null ? _e._item.ItemBuffs._wdefBonus : 0) : 0);

                    var ttlMagDef = _cachedCreepTarget._scriptCreep._creepStatStruct._magicDefense 
                    + (Player._mainPlayer != null ? Player._mainPlayer._pEquipment._equips.Values.Sum(_e => _e._item != null ? _e._item.ItemBuffs._mdefBonus : 0) : 0);

                    _targetDefenseCounter.text = "<color=#ffffff>DEF</color> " + ttlDef;
                    _targetMagicDefenseCounter.text = "<color=#ffffff>MDF</color> " + ttlMagDef;

                    // A total of exactly 0 is recolored with _lowDefColor.
                    if(ttlDef == 0)
                        _targetDefenseCounter.text = "<color=#"+ ColorUtility.ToHtmlStringRGB(_lowDefColor) + ">DEF</color> " + ttlDef;
                    if(ttlMagDef == 0)
                        _targetMagicDefenseCounter.text = "<color=#"+ ColorUtility.ToHtmlStringRGB(_lowDefColor) + ">MDF</color> " + ttlMagDef;

                }else{
                    _targetElementIconGroup.alpha = 0f;
                    // Non-creep targets show their level display and no defense values.
                    _targetLevelCounter.text = "" + _setStatusEntityTarget.currentLvlDisp;
                    _targetDefenseCounter.text = null;
                    _targetMagicDefenseCounter.text = null;
                }

            }else{
                // With the tab hidden or no target, the text and condition grid are cleared.
                _targetNameField.text = null;
                _targetLevelCounter.text = null;
                Clear_ConditionGrid();
            }

            // Cane display and management
            _displayGroup.alpha = _setStatusEntityTarget == null ? 0f : 1f;

            // The target is read after drawing, so a newly selected entity appears on the
            // following frame.
            var _mainSelectTarget = Player._mainPlayer != null ? Player._mainPlayer._pTargeting._targetedEntity : null;

            if(_mainSelectTarget != null){
                // The player assignment runs before the creep assignment. For a creep, the first
                // call clears the status target and the second sets it with the creep cache. For a
                // player, the second call leaves the status target and clears the creep cache.
                if(_mainSelectTarget.GetComponent<StatusEntity>()){
                    Assign_PlayerTarget(_mainSelectTarget.GetComponent<Player>());
                    Assign_CreepTarget(_mainSelectTarget.GetComponent<Creep>());
                }else{
                    _setStatusEntityTarget = null;
                    _cachedCreepTarget = null;
                }
            }else{
                _setStatusEntityTarget = null;
                _cachedCreepTarget = null;
            }

        }else{

            // Outside selection value 1 everything resets, and each UI value is written only when
            // it is not already zero.
            _setStatusEntityTarget = null;

            if(_targetHealthFill.fillAmount != 0f) 
                _targetHealthFill.fillAmount = 0f;

            if(_displayGroup.alpha != 0f) 
                _displayGroup.alpha = 0f;

            if(_targetElementIconGroup.alpha != 0f) 
                _targetElementIconGroup.alpha = 0f;
        }
    }

    public void Add_ConditionListEntry(ConditionData _conditionData){
        
        // Instantiates one condition icon under the grid, records its entry, and fills it from the
        // ContainerBook assets found by the condition's index in the book.
        var _outInstance = Instantiate(_conditionIconPrefab);
        _outInstance.transform.SetParent(_conditionIconContent);

        // Assign
        _conditionDataEntries.Add(_outInstance.GetComponent<ConditionListDataEntry>());

        var _generateAssets = GetComponent<ContainerBook>().GenerateConditionIcon(GetComponent<ContainerBook>()._conditionBook.IndexOf(_conditionData._scriptableCondition));

        _outInstance.GetComponent<ConditionListDataEntry>()._conditionIcon.sprite = _generateAssets.conditionIcon;
        _outInstance.GetComponent<ConditionListDataEntry>()._condName = _generateAssets.conditionName;
        _outInstance.GetComponent<ConditionListDataEntry>()._conditionTime = _conditionData._currentDuration;
        _outInstance.GetComponent<ConditionListDataEntry>()._conditionDescription = _generateAssets.conditionDescription;

        _outInstance.GetComponent<ConditionListDataEntry>()._conditionData = _conditionData;

        // Initialization runs after every field above is set, since it packages the entry from
        // them.
        _outInstance.GetComponent<ConditionListDataEntry>().Init_ConditionListEntryUIPackage();

    }

    public void Clear_ConditionGrid(){
        // Emptying the cache means a target that later has conditions differs in count and
        // triggers a rebuild.
        _cachedConditionData.Clear();
        _conditionDataEntries = new List<ConditionListDataEntry>();
        GlobalHelper.DeleteAllChildren(_conditionIconContent);
    }

    // Function: Assign player avatar package after target selection
    public void Assign_PlayerTarget(Player _p){
        if(_p != null){
            // Only the status target is set here; the creep cache is handled by
            // Assign_CreepTarget.
            _setStatusEntityTarget = _p._statusEntity;
        }else{
            _setStatusEntityTarget = null;
        }
    }

    // Function: Assign creep avatar package after target selection
    public void Assign_CreepTarget(Creep _c){
        if(_c != null){
            _cachedCreepTarget = _c;
            // A creep target sets both the cache used for level, defense and element, and the
            // shared status target.
            _setStatusEntityTarget = _c._statusEntity;
        }else{
            _cachedCreepTarget = null;
        }
    }
}
