/*
 * A persistent singleton holding game-wide lookups and spawn helpers. On Start it fills name-keyed
 * dictionaries from the StatLogics asset arrays, sets client display flags in GlobalVariables and
 * caches the main camera. Before Start runs, the dictionaries are empty and every Locate method
 * throws. The remaining methods are helpers reached through _current: loading player data through
 * NetGameWrapper, spawning networked or local item drops, floating combat numbers and short-lived
 * hit effects. The one piece of state these helpers change between calls is _floatTextDirNum,
 * which cycles through the FloatingRoot _xDir slots.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using Mirror;
using UnityEngine.SceneManagement;

/// <summary>
/// Serializable so Unity can show and save an array of these label and buffer pairs in the
/// Inspector, as _latencyBuffers does.
/// </summary>
[System.Serializable]
public class LatencyBuffers
{
    public string _label;
    public int _buffer;
}

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Returns 80% of gravity's downward strength as a positive number: with Physics.gravity.y at
    /// -10 the result is 8, and a gravity pointing upward gives a negative value.
    /// </summary>
    public static float GlobalGravity
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return -1 * (Physics.gravity.y * 0.8f);
        }
    }
    /// <summary>
    /// Read once, when the type's static fields are initialised; later changes to the target frame
    /// rate, including Awake's, do not update it.
    /// </summary>
    public static readonly float _initialFrameRate = Application.targetFrameRate;
    /// <summary>
    /// The active instance, set by Awake for the first GameManager and by OnValidate in the editor.
    /// </summary>
    public static GameManager _current;

    // Maps the character creation voice slider (0 to 1) to a voice pitch.
    public AnimationCurve _voicePitchCurve = new AnimationCurve(new Keyframe(0f, 0.75f), new Keyframe(1f, 1.25f));

    public StatLogics _statLogics;
    public MapInstance _loadedHubScene;

    [Space]
    public LatencyBuffers[] _latencyBuffers;

    /// <summary>
    /// Each of these dictionaries is filled once by Cache_ScriptableAssets, keyed by the asset's
    /// own name field, and read by the matching Locate method; nothing in this class removes
    /// entries.
    /// </summary>
    public readonly Dictionary<string, ScriptableItem> _cachedScriptableItems = new Dictionary<string, ScriptableItem>();

    public readonly Dictionary<string, ScriptableCreep> _cachedScriptableCreeps = new Dictionary<string, ScriptableCreep>();

    public readonly Dictionary<string, ScriptableQuest> _cachedScriptableQuests = new Dictionary<string, ScriptableQuest>();

    public readonly Dictionary<string, ScriptablePlayerRace> _cachedScriptableRaces = new Dictionary<string, ScriptablePlayerRace>();

    public readonly Dictionary<string, ScriptableCondition> _cachedScriptableConditions = new Dictionary<string, ScriptableCondition>();

    public readonly Dictionary<string, ScriptableStatModifier> _cachedScriptableStatModifiers = new Dictionary<string, ScriptableStatModifier>();

    public readonly Dictionary<string, ScriptableCombatElement> _cachedScriptableCombatElements = new Dictionary<string, ScriptableCombatElement>();

    public readonly Dictionary<string, ScriptablePlayerBaseClass> _cachedScriptablePlayerClasses = new Dictionary<string, ScriptablePlayerBaseClass>();

    public readonly Dictionary<string, ScriptableSkill> _cachedScriptableSkills = new Dictionary<string, ScriptableSkill>();

    /// <summary>
    /// Slot index into FloatingRoot._xDir for the next Spawn_FloatingText call; it is shared by
    /// every entity's floating text, counts up after each call and goes back to 0 once it reaches
    /// 15.
    /// </summary>
    public int _floatTextDirNum;

    [Header("Item Drop Tables")]
    public ScriptableItem[] _gearScripts = new ScriptableItem[0];
    public ScriptableItem[] _consumableScripts = new ScriptableItem[0];
    public ScriptableItem[] _tradeScripts = new ScriptableItem[0];
    public ModifierAccessory[] _modifierAccessories = new ModifierAccessory[0];   //item modifiers, found by their tag

    [Header("Currency")]
    public int _personalCurrencyHeldServer;
    public float _personalCurrencyPercentBonus;
    public float _serverPartyBonus;

    [Header("Game State")]
    public bool _gameIsPaused;

    [Header("Common Drop Items")]
    public List<DropItem> _commonItems = new List<DropItem>();
    public List<GameObject> _loadedCommonItemsPrefabsList = new List<GameObject>();

    [Header("Hit Effects")]
    public GameObject[] _gameEffectsList = new GameObject[0];
    public GameObject _hitEffectPrefab;
    public GameObject _hitBlockPrefab;
    public GameObject _hitAbsorbPrefab;
    public GameObject _hitCritPrefab;
    public GameObject _hitMissPrefab;
    /// <summary>
    /// Seconds each spawned hit effect lives before the delayed Destroy in Spawn_HitEffect removes
    /// it.
    /// </summary>
    public float _hitEffectLifetime = 2f;

    // The player's saved inventory and game state, kept by the session's NetGameWrapper.
    public (PersistantData, GameState) Delegated_LoadLocalPlayerData(NetworkIdentity _netID, bool _createIfMissing)
    {
        // Without a network game wrapper the caller gets fresh default objects that are not held
        // anywhere else.
        if (NetGameWrapper._NetGame == null)
            return (new PersistantData(), new GameState());
        return NetGameWrapper._NetGame.Load_PlayerData(_netID, _createIfMissing);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    // OnValidate -> Called in Inspector when script is fixed in Editor Mode
    public void OnValidate()
    {
        // Unity runs this in the editor when the component loads or an Inspector value changes, so
        // _current points at this instance even outside play mode.
        _current = this;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    // Awake -> Called when object becomes enabled
    public void Awake()
    {
        // Forces a 60 fps target every time any GameManager wakes, including a duplicate that is
        // about to be destroyed.
        if(Application.targetFrameRate != 60)
            Application.targetFrameRate = 60;

        // Singleton rule: the first instance is kept across scene loads, and any later GameManager
        // destroys its whole GameObject.
        if (_current == null)
        {
            _current = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (_current != this)
        {
            Destroy(gameObject);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    // Start -> Called at start of game
    public void Start()
    {
        // If Cache_ScriptableAssets throws, the two calls after it do not run in this Start, so
        // the flags and camera cache stay unset.
        Cache_ScriptableAssets();
        Init_ClientCheck();
        Init_CacheExplorer();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    // Cache_ScriptableAssets -> Once per GM init, save "Scriptable" objects into dictionary
    public void Cache_ScriptableAssets()
    {
        // Dictionary.Add throws ArgumentException when two assets share a name and
        // ArgumentNullException on a null name, so names must be unique within each array. A
        // second call to this method throws at the first entry of the first non-empty array,
        // because the dictionaries are never cleared.
        for (int i = 0; i < _statLogics._equipment._cachedItems.Length; i++)
            _cachedScriptableItems.Add(_statLogics._equipment._cachedItems[i]._itemName, _statLogics._equipment._cachedItems[i]);

        for (int i = 0; i < _statLogics._cachedCreeps.Length; i++)
            _cachedScriptableCreeps.Add(_statLogics._cachedCreeps[i]._creepName, _statLogics._cachedCreeps[i]);

        for (int i = 0; i < _statLogics._cachedConditions.Length; i++)
            _cachedScriptableConditions.Add(_statLogics._cachedConditions[i]._conditionName, _statLogics._cachedConditions[i]);

        for (int i = 0; i < _statLogics._cachedStatModifiers.Length; i++)
            _cachedScriptableStatModifiers.Add(_statLogics._cachedStatModifiers[i]._gName, _statLogics._cachedStatModifiers[i]);

        // Player classes are read from the _cachedFactions array, keyed by each entry's
        // _className.
        for (int i = 0; i < _statLogics._cachedFactions.Length; i++)
            _cachedScriptablePlayerClasses.Add(_statLogics._cachedFactions[i]._className, _statLogics._cachedFactions[i]);

        for (int i = 0; i < _statLogics.cachedObjectSkills.Length; i++)
        {
            _cachedScriptableSkills.Add(_statLogics.cachedObjectSkills[i]._skillName, _statLogics.cachedObjectSkills[i]);
        }

        for (int i = 0; i < _statLogics._cachedRaces.Length; i++)
        {
            _cachedScriptableRaces.Add(_statLogics._cachedRaces[i]._raceName, _statLogics._cachedRaces[i]);
        }
        for (int i = 0; i < _statLogics._elementalTypes.Length; i++)
        {
            _cachedScriptableCombatElements.Add(_statLogics._elementalTypes[i]._elementName, _statLogics._elementalTypes[i]);
        }

        for (int i = 0; i < _statLogics.cachedQuests.Length; i++)
        {
            _cachedScriptableQuests.Add(_statLogics.cachedQuests[i]._questName, _statLogics.cachedQuests[i]);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    // Init_ClientCheck -> This is primarily used to have some client properties function
    public void Init_ClientCheck()
    {
        // Startup defaults: the stance flag is turned on, and every notification and combat-text
        // flag listed below is switched off.
        GlobalVariables._stance = true;

        GlobalVariables._enableChatNotification = false;
        GlobalVariables._enableDamage = false;
        GlobalVariables._enableHitIndicator = false;

        GlobalVariables._enableActionBarNotif = false;
        GlobalVariables._enableCombatNotif = false;
        GlobalVariables._enableExpNotif = false;
        GlobalVariables._enableItemNotif = false;
        GlobalVariables._enableLootNotif = false;
        GlobalVariables._enableMissedAttackNotif = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    // Init_CacheExplorer -> This is prefered as it reduces overhead from needing to do a Look-up instance call
    public void Init_CacheExplorer()
    {
        // If camera does not exist, you won't be able to call camera functions from properties. Throws error if not assigned in scene
        try
        {
            // Camera.main finds the camera tagged MainCamera. Its transform is cached once in
            // GlobalVariables, and the shadow settings are applied only when that camera exists.
            if (Camera.main != null)
            {
                GlobalVariables._mainCamTransform = Camera.main.transform;
                QualitySettings.shadows = GlobalVariables._shadowSetting;
                QualitySettings.shadowResolution = GlobalVariables._shadowResSetting;
            }
            else
            {
                Debug.LogWarning("GM doesn't exist in scene. Make sure to have a GM Object with GM script.");
            }
        }
        catch
        {
            // Any exception from the lookup or the quality settings is swallowed and reported with
            // the same warning as a missing camera.
            Debug.LogWarning("GM doesn't exist in scene. Make sure to have a GM Object with GM script.");
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    // Update -> Called once per client update
    public void Update()
    {

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3 CameraRelativeFlatten(Vector3 input, Vector3 localUp)
    {
        // input.z scales the camera's normalized forward and input.x scales its right. Example
        // with a level camera facing +Z and input (1,0,1): the sum is (1,0,1) with magnitude 1.41,
        // which is normalized to (0.71,0,0.71), so diagonal input is no longer than straight
        // input. Camera.main must exist.
        Vector3 forward = Camera.main.transform.forward;

        Vector3 cameraFlatten = forward.normalized * input.z + Camera.main.transform.right * input.x;
        if (cameraFlatten.magnitude > 1)
        {
            cameraFlatten.Normalize();
        }

        // Align it to the current global up
        Quaternion up2 = Quaternion.FromToRotation(Vector3.up, localUp);

        // FromToRotation turns world up onto localUp, so a localUp equal to Vector3.up returns the
        // vector unchanged.
        return up2 * cameraFlatten;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Shuffle_List<T>(List<T> inputList)
    {
        // Fisher–Yates shuffle in place. Random.Range with int arguments excludes its upper bound,
        // so slot i swaps with a random index from i to Count-1, possibly itself. An empty or
        // one-item list is left as it is.
        for (int i = 0; i < inputList.Count; i++)
        {
            T temp = inputList[i];
            int randomIndex = Random.Range(i, inputList.Count);
            inputList[i] = inputList[randomIndex];
            inputList[randomIndex] = temp;
        }
    }   

    /// <summary>
    /// Throws KeyNotFoundException for a name that Cache_ScriptableAssets did not store, and
    /// ArgumentNullException for a null name. The same holds for every Locate method below, and
    /// none of them returns null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ScriptableItem LocateItem(string _requestedItemName)
    {
        // locate object Scriptable Item through dictionary call
        return _cachedScriptableItems[_requestedItemName];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ServerCallback]
    public void Server_SpawnNetItemObject(GameObject _parentObject, ItemData _itemData,
        NetworkIdentity _taggedID, Vector3 _position, int _currencyAmount, Scene _scene)
    {
        // A missing prefab is logged and skipped; the log message reads _itemData._item, so both
        // must be non-null even on this path.
        if (!_parentObject)
        {
            Debug.LogWarning("ItemData - " + _itemData._item._itemName + ", item object failed to create");
            return;
        }
        var baseItem = Instantiate(_parentObject.gameObject, _position, Quaternion.identity);
        // Copying the prefab's name keeps Unity's "(Clone)" suffix off the spawned object.
        baseItem.name = _parentObject.name;
        // The Interactable is set up before the network spawn, and the prefab must carry one or
        // these lines throw. The coin amount is replaced only when the prefab already holds a
        // non-zero amount, so a prefab holding 0 keeps 0 whatever _currencyAmount is.
        baseItem.GetComponent<Interactable>()._taggedID = _taggedID;
        // set gold bag with currency amount collected from creep
        if (baseItem.GetComponent<Interactable>()._coinAmount != default(int))
            baseItem.GetComponent<Interactable>()._coinAmount = _currencyAmount;
        // The object is network-spawned first and then moved into the target scene.
        // MoveGameObjectToScene accepts it because it was instantiated without a parent and is a
        // root object.
        NetworkServer.Spawn(baseItem);
        SceneManager.MoveGameObjectToScene(baseItem.gameObject, _scene);
        baseItem.GetComponent<Interactable>()._openInteractableImmediately = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Client_SpawnLocalItemObject(ItemData _itemData,
    NetworkIdentity _taggedID, Vector3 _position, int _currencyAmount, Transform _parentTransform, bool _disableDestroyTimer)
    {
        // This is the local-only counterpart of Server_SpawnNetItemObject: the Interactable setup
        // is the same, but nothing is network-spawned and the prefab comes from the item itself.
        if (!_itemData._item._itemPrefab)
        {
            Debug.LogWarning("ItemData - " + _itemData._item._itemName + ", item object failed to create");
            return;
        }
            
        var baseItem = Instantiate(_itemData._item._itemPrefab, _position, Quaternion.identity);
        baseItem.name = _itemData._item._itemPrefab.name;
        // With a parent the drop is attached to that transform; otherwise it stays a root object
        // placed in the currently active scene.
        if (_parentTransform != null)
        {
            baseItem.transform.SetParent(_parentTransform);
        }
        else
        {
            SceneManager.MoveGameObjectToScene(baseItem.gameObject, SceneManager.GetActiveScene());
        }    
        baseItem.GetComponent<Interactable>()._taggedID = _taggedID;
        // _disableDestroyTimer is passed straight to the Interactable; the coin rule below matches
        // the server version.
        baseItem.GetComponent<Interactable>()._disableDestroyTimer = _disableDestroyTimer;
        // set gold bag with currency amount collected from creep
        if (baseItem.GetComponent<Interactable>()._coinAmount != default(int))
            baseItem.GetComponent<Interactable>()._coinAmount = _currencyAmount;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ScriptableCreep LocateCreep(string _requestedCreepName)
    {
        // locate object Scriptable Item through dictionary call
        return _cachedScriptableCreeps[_requestedCreepName];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ScriptableCondition LocateCondition(string _requestedConditionName)
    {
        return _cachedScriptableConditions[_requestedConditionName];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ScriptableStatModifier LocateStatModifier(string _requestedStatModifierName)
    {
        return _cachedScriptableStatModifiers[_requestedStatModifierName];
    }

    // The modifier an item's tag names; a blank one (no stats) when none matches.
    public ModifierAccessory Find_ModifierAccessory(string _modifierTag)
    {
        // Array.Find returns null when nothing matches. Null entries are skipped, and a null tag
        // matches an accessory whose tag is also null.
        ModifierAccessory _found = System.Array.Find(_modifierAccessories, _m => _m != null && _m._modifierTag == _modifierTag);
        // Each miss creates a new ScriptableObject instance; it is neither cached nor added to
        // _modifierAccessories.
        return _found != null ? _found : ScriptableObject.CreateInstance<ModifierAccessory>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ScriptablePlayerRace LocateRace(string _requestedRaceName)
    {
        return _cachedScriptableRaces[_requestedRaceName];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ScriptableCombatElement LocateCombatElement(string _requestedCombatElement)
    {
        return _cachedScriptableCombatElements[_requestedCombatElement];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ScriptablePlayerBaseClass LocateClass(string _requestedClassName)
    {
        return _cachedScriptablePlayerClasses[_requestedClassName];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ScriptableSkill LocateSkill(string _requestedSkillName)
    {
        return _cachedScriptableSkills[_requestedSkillName];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ScriptableQuest LocateQuest(string _requestedQuestName)
    {
        return _cachedScriptableQuests[_requestedQuestName];
    }

    /// <summary>
    /// Takes a floating value back into the pool: hidden until it is spawned again.
    /// </summary>
    public void ReturnFloatingValueObject(GameObject _floatingValueObject)
    {
        // Only deactivates the object, which stays in the hierarchy; a null argument is ignored.
        if (_floatingValueObject != null)
            _floatingValueObject.SetActive(false);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public FloatingValue Spawn_FloatingText(int _value, NetworkIdentity _netID,
        FloatTextColor _gradientIndex, float _scale, float _speed)
    {
        // The FloatingRoot is found at a fixed child path, child 2 of child 10 under the entity,
        // so GetChild throws if that hierarchy has fewer children.
        FloatingValue _FVObj = _netID.transform.GetChild(10).GetChild(2).GetComponent<FloatingRoot>().Spawn(_value);
        _FVObj.gradientIndex = _gradientIndex;
        _FVObj.scale = _scale;

        FloatingRoot _localPlayerFVRoot = _netID.transform.GetChild(10).GetChild(2).GetComponent<FloatingRoot>();
        _localPlayerFVRoot._xDir[_floatTextDirNum] = true;
        // After the wrap from 15 to 0, slots 0 to 7 are set true and slots 8 to 14 false, so eight
        // calls in a row set their slot true and the next seven set theirs false. Example: a
        // counter of 9 sets _xDir[9] to false and then becomes 10.
        if (_floatTextDirNum == 15) _floatTextDirNum = 0;
        if (_floatTextDirNum < 8)
            _localPlayerFVRoot._xDir[_floatTextDirNum] = true;
        else
            _localPlayerFVRoot._xDir[_floatTextDirNum] = false;

        _floatTextDirNum++;

        return _FVObj;
    }

    /// <summary>The common drop item with the tag (null when the list has none).</summary>
    public DropItem Get_DropItemInList(string _tag)
    {
        // List.Find returns null when no entry has the tag; null entries are skipped.
        return _commonItems.Find(_d => _d != null && _d._tag == _tag);
    }

    /// <summary>Spawns an effect prefab at a point and removes it after _hitEffectLifetime.</summary>
    public GameObject Spawn_HitEffect(GameObject _prefab, Vector3 _position)
    {
        // A null prefab spawns nothing and returns null. Otherwise the delayed Destroy removes the
        // effect after _hitEffectLifetime seconds without further bookkeeping.
        if (_prefab == null) return null;
        GameObject _effect = Instantiate(_prefab, _position, Quaternion.identity);
        Destroy(_effect, _hitEffectLifetime);
        return _effect;
    }

    /// <summary>Hit spark at the hit point; a heavier hit weight shows a larger spark.</summary>
    public void Find_HitEffect(DamageWeight _hitWeight, string _combatElement, Vector3 _hitPoint)
    {
        GameObject _effect = Spawn_HitEffect(_hitEffectPrefab, _hitPoint);
        // Scale grows 25% per step of the weight's enum value: a weight with value 2 gives 1.5
        // times normal size, and value 0 gives 1.
        if (_effect != null) _effect.transform.localScale = Vector3.one * (1f + 0.25f * (int)_hitWeight);
    }

    public void Find_HitBlockEffect(NetworkIdentity _identity, int _projectedStamina, bool _isParry, bool _isReflect, Vector3 _hitPoint)
    {
        // Block and crit effects appear at the given hit point.
        Spawn_HitEffect(_hitBlockPrefab, _hitPoint);
    }

    public void Find_HitAbsorbEffect(NetworkIdentity _identity)
    {
        // Absorb and miss effects appear at the entity's position instead of a hit point; a null
        // identity shows nothing.
        if (_identity != null) Spawn_HitEffect(_hitAbsorbPrefab, _identity.transform.position);
    }

    public void Find_HitCritEffect(NetworkIdentity _identity, Vector3 _hitPoint)
    {
        Spawn_HitEffect(_hitCritPrefab, _hitPoint);
    }

    public void Find_HitMissEffect(DamageType _damageType, NetworkIdentity _identity)
    {
        if (_identity != null) Spawn_HitEffect(_hitMissPrefab, _identity.transform.position);
    }

    /// <summary>
    /// Shows a hit on an entity: the damage number (or the block/miss text) at its floating root,
    /// coloured by _color and larger for critical hits, plus the hit spark when asked for.
    /// </summary>
    public void UpdateText_PVE(bool _isServer, bool _isClient, StatusEntity _status, bool _isHeal, DamageType _damageType, DamageWeight _weight,
        bool _noTarget, bool _isSkill, int _skillIndex, int _damage, FloatTextColor _color, string _text, bool _showParticle, Vector3 _hitPoint)
    {
        // A null status skips everything, including the spark. A missing FloatingRoot or a failed
        // Spawn still leaves the spark shown, because the spark comes first.
        if (_status == null) return;
        if (_showParticle) Find_HitEffect(_weight, null, _hitPoint);
        FloatingRoot _root = _status.GetComponentInChildren<FloatingRoot>();
        FloatingValue _fv = _root != null ? _root.Spawn(_damage) : null;
        if (_fv == null) return;
        _fv.gradientIndex = _color;
        // Crit hits are drawn at 1.33 times size, and a non-empty _text replaces the number on the
        // label when a text mesh exists.
        _fv.scale = _damageType == DamageType.Crit ? 1.33f : 1f;
        if (!string.IsNullOrEmpty(_text) && _fv._textMesh != null) _fv._textMesh.text = _text;
    }
}
