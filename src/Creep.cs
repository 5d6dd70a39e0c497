/*
 * Drives one networked creep on a Mirror server and its clients. Once the game starts it loads
 * base data and its own copy of the model from a creep data asset. Each frame the server runs
 * timers, threat bookkeeping, pathfinding jumps and the glow color, while visuals, sounds and
 * animations reach clients through RPCs. Threat is summed per network identity in
 * _creepThreatSlots, and Server_HandleAggroParams turns the highest entry into _aggroedNetObj,
 * _playerTagged and the glow index that FixedUpdate reads. Spawning and death update the parent
 * spawner's lists, and whether the first skinned renderer is enabled serves throughout as the test
 * for a visible model.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Mirror;
using TMPro;

public partial class Creep : NetworkBehaviour
{
    #region Component Managers
    /// <summary>
    /// Filled from this GameObject in Awake when left unassigned, and then pointed back at this
    /// creep.
    /// </summary>
    [HideInInspector] public StatusEntity _statusEntity;
    public ItemDropEntity _itemDropEntity;
    public CreepAwareness _creepAwareness;
    #endregion

    #region Global Privates

    [Header("Base Creep Parameters")]
    #region Sync Fields
    [SyncVar] public string _creepDisplayName;
    [SyncVar] public string _creepNameID;

    /// <summary>
    /// A Resources path for the stat modifier asset. The literal "EMPTY" means no modifier:
    /// OnStartClient skips loading it and death writes it back.
    /// </summary>
    [SyncVar(hook = nameof(OnChangeStatModifier))]
    public string _statModifierTag;

    [SyncVar] public bool _isTargetable;
    [SyncVar] public bool _disableTriggerColliders;
    #endregion

    public ScriptableCreep _scriptCreep;
    public CreepBehavior _creepBehavior;
    public ScriptableStatModifier _scriptStatModifier;

    [Space] public GameObject _creepObject;
    public CreepSpawner _parentCreepSpawner;

    public Animator _creepAnim;
    public Material _glowMaterial;
    public SkinnedMeshRenderer[] _meshRends;
    public Renderer[] _otherMeshRends;
    /// <summary>
    /// Server_HandleAggroParams clears this and adds at most one entry. FixedUpdate reads only the
    /// last entry, and an empty list selects the fixed base glow color.
    /// </summary>
    public readonly List<int> _glowMaterialIndexes = new List<int>();

    [Space] public CapsuleCollider _creepPushCollider;
    public CapsuleCollider _creepRigidbodyCollider;

    [Header("Base Creep Spawning Conditions")]

    #region Sync Fields

    [SyncVar] public CreepCondition _currentCreepCondition;
    #endregion
    /// <summary>
    /// _setRespawnBuffer and _respawnBuffer are copied from the data asset on every spawn.
    /// </summary>
    public float _setRespawnBuffer;
    public float _respawnBuffer;
    public float _spawnInBuffer;
    public float _repositionBuffer;

    [Header("Creep Stats")]

    #region Sync Fields
    [SyncVar] public int _creepLevel;

    public ScriptableCombatElement _combatElement;
    public DamageType _creepDamageType;

    [SyncVar] public StatStruct _statStruct;
    #endregion

    [Header("Targeting / Aggro")]
    #region Sync Fields
    [SyncVar(hook = nameof(OnChangeAggroTarget))]
    public NetworkIdentity _aggroedNetObj;

    [SyncVar] public bool _ignoreAggroedTarget;

    public bool _disableAggro;
    #endregion

    [Space] public Player _playerTagged;
    /// <summary>
    /// One entry per network identity, with values summed by Server_AddThreat. Entries whose
    /// identity is gone are pruned each server frame and during target selection.
    /// </summary>
    public List<CreepThreatSlot> _creepThreatSlots;

    [Header("Runtime Conditions")]
    public float _parryBuffer;
    public float _knockbackBuffer;
    public float _attackActionBuffer;
    /// <summary>
    /// Seconds accumulated while aggro is enabled. Each time it passes 10, the creep leaves its
    /// spawner's aggro entries and the count restarts at zero.
    /// </summary>
    public float _aggroIconBuffer;
    public float _deathBuffer;

    /// <summary>
    /// Post Knockback Stun
    /// </summary>
    public bool _isKnockedBack;
    public bool _isCreepMugged;

    [Space]

    #region Sync Fields

    [SyncVar] public bool _isMoving;
    [SyncVar] public bool _isParryStaggered;
    #endregion

    [Header("Pathfinding / Rigidbody")]
    public Rigidbody _creepRB;
    public RaycastPathFinder _pathFindCtrl;
    public WanderBehavior _wanderBehavior;
    public bool _suppressWandererBehavior;

    [Header("Ledge / Height Jumping")]
    [SerializeField] public Transform _ledgeJumpcaster;
    [SerializeField] public Transform _heightJumpCheckerPos;
    [SerializeField] public float _heightJumpDetection;
    /// <summary>
    /// A height jump needs at least 0.35 here, and each jump resets it to zero.
    /// </summary>
    public float _heightJumpBuffer;

    [Header("Creep UI")]
    [SerializeField] public Transform _creepTagPos;
    [SerializeField] public Transform _aggroIconPos;
    [SerializeField] public Animator _aggroIconAnim;

    [Header("Base Creep Visuals")]
    [SerializeField] public ParticleSystem _spawnInEffect;
    [SerializeField] public ParticleSystem _bloodEffect;
    [SerializeField] public ParticleSystem _gibEffect;
    [SerializeField] public ParticleSystem _parryStaggerEffect;
    [SerializeField] public GameObject _shadowProjectionObject;
    public GameObject _dashEffect;
    public RenderModify _rendModify;

    [Header("Creep Audio")]

    public AudioSource _creepDynamicASrc;
    public AudioSource _creepAggroASrc;
    public AudioSource _creepJumpAsrc;
    public AudioSource _creepParryStaggerAsrc;

    public float _hurtRpcBuffer;

    /// <summary>
    /// Handle_AudioCache fills this with six sources in a fixed order.
    /// </summary>
    public AudioSource[] _aSrcCache;

    #endregion

    #region Awake / Start
    public void Awake()
    {
        _creepThreatSlots = new List<CreepThreatSlot>();
        _rendModify = GetComponentInChildren<RenderModify>();

        _creepDynamicASrc = GetComponent<AudioSource>();

        // The pushing collider stays off until Spawn_CreepObject instantiates a model.
        _creepPushCollider.enabled = false;

        // An inspector-assigned StatusEntity is used as is, without this wiring.
        if (_statusEntity == null)
        {
            _statusEntity = GetComponent<StatusEntity>();
            _statusEntity._isCreep = this;
            _statusEntity._entityType = EntityType.Creep;
        }

        // Last, as it instantiates the model (which turns pushing on).
        EventActions.RegisterOnGameStart(Apply_BaseCreepData);
    }

    /// <summary>
    /// Aggro is re-enabled and the awareness component is handed this creep on each server start.
    /// </summary>
    public override void OnStartServer()
    {
        _disableAggro = false;
        _creepAwareness.OnGameStart(this);
    }

    /// <summary>
    /// Loads the modifier named by the synced tag unless it is "EMPTY", and starts with the aggro
    /// icon hidden.
    /// </summary>
    public override void OnStartClient()
    {
        if (_statModifierTag != "EMPTY")
        {
            _scriptStatModifier = Resources.Load<ScriptableStatModifier>(_statModifierTag);
        }

        _aggroIconAnim.gameObject.SetActive(false);
    }

    public void OnDestroy()
    {
        if (_creepThreatSlots != null)
        {
            _creepThreatSlots.Clear();
        }
    }

    #endregion

    #region Sync Hooks

    /// <summary>
    /// Reloads the asset for every new tag value, so the client's modifier follows the server's
    /// tag.
    /// </summary>
    public void OnChangeStatModifier(string _old, string _new)
    {
        _statModifierTag = _new;
        _scriptStatModifier = Resources.Load<ScriptableStatModifier>(_new);
    }

    public void OnChangeAggroTarget(NetworkIdentity _old, NetworkIdentity _new)
    {
        _aggroedNetObj = _new;
    }
    #endregion

    #region Initialization (DONE)
    /// <summary>
    /// Runs through the game-start event registered in Awake. Without a creep asset it returns
    /// before unregistering, so the registration is kept.
    /// </summary>
    public void Apply_BaseCreepData()
    {
        if (_scriptCreep == null)
        {
            return;
        }

        _creepDisplayName = _scriptCreep.name;
        // The name the target display shows for this creep.
        _statusEntity.masterEntityName = _creepDisplayName;
        _statStruct = _scriptCreep._creepStatStruct;
        _creepDamageType = _scriptCreep._creepDamageType;

        gameObject.layer = LayerMask.NameToLayer("Creep");

        // Unregistering makes this a single run, so later game-start events do not reapply the
        // base data.
        EventActions.UnregisterOnGameStart(Apply_BaseCreepData);
        GetComponentInChildren<BypassColliderRelay>().Initialize(gameObject);
        GetComponentInChildren<HitComponent>()._hitComponentParentTag = HitComponentParentTag.Creep;
        _creepAnim.SetBool("Respawn", true);

        if (_scriptCreep._generalCreepVisual.i_model != null)
        {
            // The renderers are those of this creep's own copy of the model, not the data asset's.
            if (_creepObject == null)
            {
                Spawn_CreepObject();
                // Instantiating with a parent appends the copy as the last child, so the last
                // child index finds the model that was just created.
                _creepObject = transform.GetChild(transform.childCount - 1).gameObject;
            }
            // With no model in the asset, the else branch keeps _meshRends as assigned and takes
            // the glow material from the first of the other renderers.
            _meshRends = _creepObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);
            _glowMaterial = _meshRends[0].materials[1];
        }

        else
        {
            _glowMaterial = _otherMeshRends[0].materials[1];
        }

        // Every skinned renderer starts disabled, so the creep is hidden until something enables
        // them. Init_AggroIcon and Init_SpawnInEffect check the first renderer for exactly this.
        foreach (SkinnedMeshRenderer skm in _meshRends)
        {
            skm.enabled = false;
        }
    }
    #endregion

    #region Update / Fixed Update (Ongoing - DONE)

    /// <summary>
    /// Worked example: a max velocity of 6 gives an acceleration of 2 and a deceleration of 3. The
    /// frame period is the float roll truncated, so it is 9 or 10 and reaches 11 only at the exact
    /// upper bound.
    /// </summary>
    [ServerCallback]
    public void Server_SetPathFinderParameters()
    {
        _pathFindCtrl._navigatorFramePeriod = (int)Random.Range(9f, 11f);
        _pathFindCtrl._velocity = _scriptCreep._pathfindParams._velocity;
        _pathFindCtrl._acceleration = (_scriptCreep._pathfindParams._maxVelocity / 3);
        _pathFindCtrl._deceleration = (_pathFindCtrl._acceleration * 1.5f);

        // Leaves the pathfinder idle and with its movement break set.
        _pathFindCtrl._moveState = MoveState.Idle;
        _pathFindCtrl._moveBreak = true;
    }

    /// <summary>
    /// The pushing collider turns on together with the model. GetInt returns 0 for a missing key,
    /// so RenderModify's function also runs when CreepVision was never saved.
    /// </summary>
    public void Spawn_CreepObject()
    {
        Instantiate(_scriptCreep._generalCreepVisual.i_model, gameObject.transform);
        _creepPushCollider.enabled = true;

        if (PlayerPrefs.GetInt("CreepVision") == 0)
        {
            _rendModify.OnInvokedFunction();
        }
    }

    /// <summary>
    /// Scale and animation update on every instance. Buffer handling is skipped wherever the
    /// awareness component reports a client.
    /// </summary>
    public void Update()
    {
        Update_CreepObject();
        Update_CreepAnimation();

        if (_creepAwareness._isClient)
        {
            return;
        }

        Server_HandleBufferParams();
    }

    /// <summary>
    /// While parry-staggered, stagger time accumulates, the knockback and attack buffers are held
    /// at zero and item dropping is off. Once the time exceeds the asset's stagger duration, all of
    /// this is undone and the stagger particles stop.
    /// </summary>
    [ServerCallback]
    public void Server_HandleBufferParams()
    {
        if (_isParryStaggered)
        {
            _parryBuffer += Time.deltaTime;
            _knockbackBuffer = 0;
            _attackActionBuffer = 0;
            _itemDropEntity.enabled = false;

            if (_parryBuffer > _scriptCreep._parryStaggerDuration)
            {
                _itemDropEntity.enabled = true;
                _parryBuffer = 0;
                _isParryStaggered = false;
                _parryStaggerEffect.Stop();
            }
        }

        // With aggro disabled, the stagger timer still runs, but the aggro icon timer, threat
        // pruning and creep tag updates do not.
        if (_disableAggro)
        {
            return;
        }

        _aggroIconBuffer += Time.deltaTime;
        if (_aggroIconBuffer > 10)
        {
            _parentCreepSpawner._aggroEntries.Remove(gameObject);
            _aggroIconBuffer = 0;
        }

        // Iterating from the end means a removal never shifts an entry that has not been checked
        // yet.
        for (int i = _creepThreatSlots.Count - 1; i != -1; i--)
        {
            if (_creepThreatSlots[i]._netObj == null)
            {
                _creepThreatSlots.Remove(_creepThreatSlots[i]);
            }
        }

        // While a target is held, the tag uses that player's faction aggression type and the icon
        // shows, provided the player object is active. Otherwise the tag is passive. Having no
        // target also hides the icon and stops the dynamic audio source.
        if (_aggroedNetObj)
        {
            if (_playerTagged.gameObject.activeInHierarchy)
            {
                _aggroIconAnim.gameObject.SetActive(true);
                ref_GUIManager.GUI_Creep_Tag(_creepTagPos, _creepDisplayName, _playerTagged._statusEntity._sFaction._factionAggressionType);
            }
            else
            {
                ref_GUIManager.GUI_Creep_Tag(_creepTagPos, _creepDisplayName, FactionAggressionType.Passive);
            }
        }
        else
        {
            _aggroIconAnim.gameObject.SetActive(false);
            ref_GUIManager.GUI_Creep_Tag(_creepTagPos, _creepDisplayName, FactionAggressionType.Passive);
            _creepDynamicASrc.Stop();
        }
    }

    public void FixedUpdate()
    {
        Server_FixedUpdateParams();
    }

    [ServerCallback]
    public void Server_FixedUpdateParams()
    {
        // Jump checks run only while the navigator has a path and the creep is not
        // parry-staggered.
        if (_pathFindCtrl._navigator.hasPath && !_isParryStaggered)
        {
            Server_CreepPathfindJumping();
        }

        if (_wanderBehavior != null)
        {
            // Suppression mirrors whether an attack has started. Wandering is forced idle only
            // when the creep is both staggered and attacking.
            _suppressWandererBehavior = _statusEntity._attackEntity._isAttackInitial;

            if (_isParryStaggered && _suppressWandererBehavior)
            {
                _wanderBehavior._wanderCycle = WanderCycle.Idle;
            }
        }

        if (_disableAggro)
        {
            return;
        }

        // The glow color is left alone while a render transition is playing.
        if (_rendModify._isTransitioning == true)
        {
            return;
        }

        int _index = _glowMaterialIndexes.Count;

        // An empty index list, such as after death or for a target status outside the four cases,
        // sets the base color of 93, 89, 80 out of 255.
        if (_index == 0)
        {
            this._glowMaterial.SetColor("_EnColor", new Color((93f / 255f), (89 / 255f), (80f / 255f)));
            return;
        }

        // The status index is offset by 11 before the lookup, so Royal's 4 becomes 15. Each fixed
        // step closes 15% of the gap: a red of 0.365 heading to 1.0 becomes 0.365 + 0.15 × 0.635 ≈
        // 0.46.
        Color emmColor = GetColorGivenIndex(_glowMaterialIndexes[_index - 1] + 11);
        Vector3 lerpEmmVector = Vector3.Lerp(new Vector3(_glowMaterial.GetColor("_EnColor").r, _glowMaterial.GetColor("_EnColor").g, _glowMaterial.GetColor("_EnColor").b), new Vector3(emmColor.r, emmColor.g, emmColor.b), (0.005f * 30));
        this._glowMaterial.SetColor("_EnColor", new Color(lerpEmmVector.x, lerpEmmVector.y, lerpEmmVector.z));
    }

    [ServerCallback]
    public void Server_CreepPathfindJumping()
    {
        // GetInt returns 0 when the key is missing, so the raycast branch is the default.
        bool _isRealistic = PlayerPrefs.GetInt("CreepPhysicality") == 0;

        if (_isRealistic)
        {
            // The ledge flag is set when ground lies within 2 units below the ledge caster and no
            // ledge jump is already flagged.
            bool _ledgeJump = Physics.Raycast(_ledgeJumpcaster.position, Vector3.down, 2f, _statusEntity._gSettings._environmentMask) && !_statusEntity.isJumpingLedge;

            if (_ledgeJump)
            {
                _statusEntity.isJumpingLedge = true;
            }

            // Looks ahead along the navigator's movement direction for up to _heightJumpDetection.
            // A jump also requires being grounded and not already height-jumping.
            bool _heightJump = Physics.Raycast(_heightJumpCheckerPos.position, _pathFindCtrl._navigator.velocity.normalized, _heightJumpDetection, _statusEntity._gSettings._environmentMask) && _statusEntity._isGrounded && !_statusEntity.isJumpingHeight;

            if (_heightJump && _heightJumpBuffer >= 0.35f)
            {
                _heightJumpBuffer = 0;
                _statusEntity._isGrounded = true;
                // Launches straight up with the configured jump force plus a backward push of 2
                // units. Clients then play the jump sound.
                _creepRB.velocity = new Vector3(0, _statusEntity._gSettings._maxCreepJumpForce, 0) + (-transform.forward * 2f);
                _statusEntity.isJumpingHeight = true;
                Rpc_PlayCreepJumpEffect();
            }
        }
        else
        {
            bool _ledgeJump = Physics.Raycast(_ledgeJumpcaster.position, Vector3.down, 2f, _statusEntity._gSettings._environmentMask) && !_statusEntity.isJumpingLedge;
            if (_ledgeJump)
            {
                _statusEntity.isJumpingLedge = true;
            }

            // This branch sweeps a 0.2 radius sphere only as far as the rigidbody collider's
            // radius and ignores trigger hits. Its jump has no backward push.
            bool _heightJump = Physics.SphereCast(_heightJumpCheckerPos.position, 0.2f, _pathFindCtrl._navigator.velocity.normalized, out RaycastHit heightJumpHit, _creepRigidbodyCollider.radius, _statusEntity._gSettings._environmentMask) && heightJumpHit.collider.isTrigger == false && _statusEntity._isGrounded && !_statusEntity.isJumpingHeight;
            if (_heightJump && _heightJumpBuffer >= 0.35f)
            {
                _heightJumpBuffer = 0;
                _statusEntity._isGrounded = true;
                _creepRB.velocity = new Vector3(0, _statusEntity._gSettings._maxCreepJumpForce, 0);
                _statusEntity.isJumpingHeight = true;
                Rpc_PlayCreepJumpEffect();
            }
        }
    }

    [ClientRpc]
    public void Rpc_PlayCreepJumpEffect()
    {
        _creepJumpAsrc.Play();
    }

    /// <summary>
    /// Uses a strict distance comparison against the asset's radius. A neutral reaction never
    /// detects a target, whatever the distance.
    /// </summary>
    public bool CanDetectAggroTarget(GameObject _targetableObject)
    {
        return Vector3.Distance(transform.position, _targetableObject.transform.position) < _scriptCreep._detectionRadius && _creepBehavior._reaction != CreepReaction.Neutral;
    }

    /// <summary>
    /// Server entry point that relays the icon state to every client.
    /// </summary>
    [ServerCallback]
    public void Server_AggroIcon(int _value)
    {
        Rpc_PlayAggroIcon(_value);
    }

    [ClientRpc]
    public void Rpc_PlayAggroIcon(int _value)
    {
        Init_AggroIcon(_value);
    }

    /// <summary>
    /// A value of 1 moves the icon to its anchor and shows it, and any other value hides it.
    /// Nothing changes while the model is hidden.
    /// </summary>
    [ClientCallback]
    public void Init_AggroIcon(int _value)
    {
        if (_meshRends[0].enabled == false)
        {
            return;
        }

        if (_value == 1)
        {
            _aggroIconAnim.transform.position = _aggroIconPos.position;
            _aggroIconAnim.gameObject.SetActive(true);
        }

        else
        {
            _aggroIconAnim.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Threat from the same identity is summed: adding 5 and then 3 leaves a single slot of 8. An
    /// identity not yet present is appended as a new slot.
    /// </summary>
    [ServerCallback]
    public void Server_AddThreat(NetworkIdentity _netObj, float _value)
    {
        for (int i = 0; i < _creepThreatSlots.Count; ++i)
        {
            if (_creepThreatSlots[i]._netObj == _netObj)
            {
                _creepThreatSlots[i]._value += _value;
                return;
            }
        }

        CreepThreatSlot _tSlot = new CreepThreatSlot { _netObj = _netObj, _value = _value };
        _creepThreatSlots.Add(_tSlot);
        return;
    }

    /// <summary>
    /// Takes the highest-threat slot that still has an identity, dropping empty ones along the way.
    /// With slots A at 8 and B at 12, B becomes the target. On equal values the earlier slot wins,
    /// because the ordering is stable.
    /// </summary>
    [ServerCallback]
    public void Server_HandleAggroParams()
    {
        var _orderedSlot = _creepThreatSlots.OrderByDescending(x => x._value);
        foreach (var _slot in _orderedSlot)
        {
            if (_slot._netObj == null)
            {
                _creepThreatSlots.Remove(_slot);
                continue;
            }

            _aggroedNetObj = _slot._netObj;
            _playerTagged = _slot._netObj.GetComponent<Player>();
            // The pathfinder follows the target, leaving any path it had.
            _pathFindCtrl._target = _aggroedNetObj.transform;
            _pathFindCtrl._navigator.hasPath = false;
            break;
        }

        // Rebuilds the glow index from the target's status name. Statuses not listed leave the
        // list empty, which gives the base glow color.
        _glowMaterialIndexes.Clear();

        _creepTagPos.position = _playerTagged.transform.position;

        // The player's threat reset runs as a coroutine owned by this creep, so it lives with this
        // component.
        StartCoroutine(_playerTagged.PlayerThreatReset());

        switch (_playerTagged._statusEntity._statusName)
        {
            case (StatusName.Royal):
                _glowMaterialIndexes.Add(4);
                break;

            case (StatusName.Novice):
                _glowMaterialIndexes.Add(6);
                break;

            case (StatusName.Marine):
                _glowMaterialIndexes.Add(8);
                break;

            case (StatusName.Polter):
                _glowMaterialIndexes.Add(10);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Drops the target and all threat, then points the pathfinder at the creep itself with random
    /// navigation, and broadcasts a zero target position.
    /// </summary>
    [ServerCallback]
    public void Reset_AggroParameters()
    {
        this._aggroedNetObj = null;
        this._playerTagged = null;

        this._statusEntity._attackEntity.Reset_AttackBuildUp();
        this._creepThreatSlots.Clear();

        if (_pathFindCtrl)
        {
            this._pathFindCtrl._target = transform;
            this._pathFindCtrl.Set_RandomNav();
        }

        EventActions.Invoke_OnAggroTargetChange(Vector3.zero);
    }

    #endregion

    #region Creep Respawing / Conditions

    /// <summary>
    /// Reinitializes the navigator from the pathfinder's current fields, including those set by
    /// Server_SetPathFinderParameters, and clears both jump flags.
    /// </summary>
    [ServerCallback]
    public void Reset_Creep()
    {
        _pathFindCtrl._navigator.Initialize(_creepPushCollider, _pathFindCtrl._navigatorAgentType, _pathFindCtrl._orientationMethod, _pathFindCtrl._orientationOnVelocity, _pathFindCtrl._orientationOnAcceleration, _pathFindCtrl._orientationSpeed, _pathFindCtrl._soundOnVelocity, _pathFindCtrl._soundOnAcceleration, _pathFindCtrl._velocity, _pathFindCtrl._acceleration, _pathFindCtrl._deceleration, _pathFindCtrl._navigatorFramePeriod, _pathFindCtrl._navigatorAgentType, _pathFindCtrl._stopDistanceType, _pathFindCtrl._stopDistance);
        _statusEntity.isJumpingLedge = false;
        _statusEntity.isJumpingHeight = false;

        _rendModify.DestroyTransitionClone();
        if (_creepBehavior != null) _creepBehavior.Reset_Behavior();
    }

    /// <summary>
    /// A positive level scales attack from the asset's base value: level 3 with base 10 gives 30.
    /// Level 0 leaves the current attack as it is. The stat modifier then adjusts the status
    /// entity's attack and targetability by reference.
    /// </summary>
    public void BaseCreep_OnSpawn()
    {
        if (_creepLevel > 0)
        {
            this._statStruct._atk = _scriptCreep._creepStatStruct._atk * _creepLevel;
        }


        _scriptStatModifier.Apply_BaseStatModifier(ref _statusEntity._atk, ref _isTargetable, this);

        this._creepBehavior = _scriptCreep._creepBehavior;
        this._setRespawnBuffer = _scriptCreep._setRespawnBuffer;
        this._respawnBuffer = _scriptCreep._respawnBuffer;

        // Sends the spawn RPC before the audio sources are cleared.
        Server_ApplySpawnConditions();

        _statusEntity._asrc.clip = null;
        _statusEntity._asrc.Stop();
        _creepDynamicASrc.clip = null;
        _creepDynamicASrc.Stop();

        _wanderBehavior = GetComponent<WanderBehavior>();

        if (_wanderBehavior != null)
        {
            _wanderBehavior._wanderingRadius = _scriptCreep._pathfindParams._wanderRadius;
        }

        EventActions.Invoke_CreepSpawn(_creepNameID);
    }

    /// <summary>
    /// CreepCondition.None leaves _currentCreepCondition at its previous value. The spawn RPC is
    /// sent in every case.
    /// </summary>
    [ServerCallback]
    public void Server_ApplySpawnConditions()
    {
        switch (_scriptCreep._condition)
        {
            case (CreepCondition.None):
                break;

            case (CreepCondition.Float):
                _currentCreepCondition = CreepCondition.Float;
                break;

            case (CreepCondition.Drop):
                _currentCreepCondition = CreepCondition.Drop;
                break;

            case (CreepCondition.Teleport):
                _currentCreepCondition = CreepCondition.Teleport;
                break;

            case (CreepCondition.Dash):
                _currentCreepCondition = CreepCondition.Dash;
                break;
        }

        Rpc_OnCreepSpawn();
    }

    [ClientRpc]
    public void Rpc_OnCreepSpawn()
    {
        StartCoroutine(Init_SpawnInEffect());
    }

    /// <summary>
    /// With AuraModules at 0, or never saved, the spawn particles take the element color. After any
    /// render transition ends, a visible model has its gib and blood effects moved to the model's
    /// height.
    /// </summary>
    public IEnumerator Init_SpawnInEffect()
    {
        if (PlayerPrefs.GetInt("AuraModules") == 0)
        {
            ParticleSystem.MainModule _spawnMain = _spawnInEffect.main;
            _spawnMain.startColor = _scriptCreep._combatElement._elementColor;
            _spawnInEffect.Play();
        }

        yield return new WaitUntil(() => _rendModify._isTransitioning == false);

        if (_meshRends[0].enabled == false)
        {
            yield break;
        }

        _gibEffect.transform.localPosition = new Vector3(0, _creepObject.transform.localPosition.y, 0);
        _bloodEffect.transform.localPosition = new Vector3(0, _creepObject.transform.localPosition.y, 0);

        yield break;
    }

    #endregion

    #region Creep Health / Gibbing

    /// <summary>
    /// The behavior reacts on the server, and clients show the aggro icon as the hurt effect.
    /// </summary>
    [ServerCallback]
    public void Server_BaseCreep_OnHurt()
    {
        if (_creepBehavior != null) _creepBehavior.Behavior_OnHurt();
        Rpc_PlayCreepHurtEffect();
    }

    [ClientRpc]
    public void Rpc_PlayCreepHurtEffect()
    {
        Init_AggroIcon(1);
    }

    /// <summary>
    /// Loot drops only when the asset lists item drops. The death condition runs before the
    /// modifier tag is reset to "EMPTY" and the glow indexes are cleared.
    /// </summary>
    [ServerCallback]
    public virtual void BaseCreep_OnDeath()
    {
        _aggroIconAnim.gameObject.SetActive(false);

        if (_scriptCreep._itemDrops.Length > 0)
        {
            _itemDropEntity.Server_DropLoots();
        }

        EventActions.Invoke_CreepDeath(_creepNameID);

        Server_OnDeathCondition();

        _statModifierTag = "EMPTY";
        _glowMaterialIndexes.Clear();

        // A creep with no spawner skips the spawner bookkeeping. Otherwise it leaves the spawned
        // list and is queued as dead only when the spawner allows respawning.
        if (_parentCreepSpawner == null)
        {
            return;
        }

        _parentCreepSpawner._spawnedCreeps.Remove(this);
        if (!_parentCreepSpawner._preventRespawning)
        {
            _parentCreepSpawner._deadCreeps.Add(this);
        }
    }

    /// <summary>
    /// DeathCondition.None does nothing and sends no RPC. Default hides the model and colliders on
    /// the server and tells clients whether the body was gibbed.
    /// </summary>
    [ServerCallback]
    public void Server_OnDeathCondition()
    {
        switch (_scriptCreep._deathCondition)
        {
            case (DeathCondition.None):
                return;

            case (DeathCondition.Default):
                bool _isGibbed = _statusEntity._decayEntity._isGibbed;
                // Volume drops by 0.02 per connection from 0.5: 5 connections give 0.4, and 25 or
                // more give 0.
                AudioSource.PlayClipAtPoint(_scriptCreep._generalCreepAudio._deathSound, transform.position, Mathf.Clamp(.5f - (0.02f * NetworkServer.connections.Count), 0, Mathf.Infinity));

                _creepPushCollider.gameObject.SetActive(false);

                foreach (SkinnedMeshRenderer skm in _meshRends)
                {
                    skm.enabled = false;
                    skm.gameObject.SetActive(false);
                }

                for (int i = _otherMeshRends.Length - 1; i != -1; i--)
                {
                    _otherMeshRends[i].enabled = false;
                }

                Rpc_InitCreepDeathParams(_isGibbed);
                return;

        }
    }

    /// <summary>
    /// A gibbed death plays only the gib effect. Otherwise blood plays, AuraModules is saved as 0
    /// if it is absent, and at 0 the dash effect is hidden.
    /// </summary>
    [ClientRpc]
    public void Rpc_InitCreepDeathParams(bool _isGibbed)
    {
        if (_isGibbed)
        {
            _gibEffect.Play();
            return;
        }

        _bloodEffect.Play();

        if (!PlayerPrefs.HasKey("AuraModules"))
        {
            PlayerPrefs.SetInt("AuraModules", 0);
        }

        if (PlayerPrefs.GetInt("AuraModules") == 0)
        {
            _dashEffect.SetActive(false);
        }
    }
    #endregion

    #region Visual / Audio

    #region Model Visual Updates (Ongoing - DONE)
    public void Update_CreepObject()
    {
        // Hidden creeps keep their scale unless they have no spawner or it never respawns them.
        if (_meshRends[0].enabled == false && _parentCreepSpawner != null && !_parentCreepSpawner._preventRespawning)
        {
            return;
        }

        // Eases toward the asset's scale. At 60 fps each frame moves about 17% of the remaining
        // difference.
        transform.localScale = Vector3.Lerp(transform.localScale, _scriptCreep._generalCreepVisual._creepScale, 10f * Time.deltaTime);
    }

    /// <summary>
    /// Clients run the render tint transition as a coroutine.
    /// </summary>
    [ClientRpc]
    public void Rpc_TintRender(Color _colorTint)
    {
        StartCoroutine(_rendModify.IETransition(_colorTint));
    }

    /// <summary>
    /// Switches only the first skinned renderer, which is the one the visibility checks read.
    /// </summary>
    [ClientCallback]
    public void Toggle_ModelRend(bool _isTrue)
    {
        _meshRends[0].enabled = _isTrue;
        _meshRends[0].gameObject.SetActive(_isTrue);
    }

    [ClientCallback]
    public void Handle_AudioCache()
    {
        // The motor source taken is index 1 of the motor entity's source array.
        _aSrcCache = new AudioSource[6] { _statusEntity._asrc, _creepDynamicASrc, _creepJumpAsrc, _statusEntity._motorEntity._motorAsrc[1], _statusEntity._attackEntity._attackEntityASrc, _creepParryStaggerAsrc };
    }
    #endregion

    #region Animation (Ongoing - DONE)
    /// <summary>
    /// Drives the Animator's IsMoving flag from the synced movement state on every instance.
    /// </summary>
    public void Update_CreepAnimation()
    {
        _creepAnim.SetBool("IsMoving", _isMoving);
    }

    /// <summary>
    /// The server forwards crossfades to every client, using fixed-time transitions.
    /// </summary>
    [ServerCallback]
    public void Server_CrossFadeAnim(string _animName, float _animFadeTime, int _animLayer)
    {
        Rpc_CrossFadeAnim(_animName, _animFadeTime, _animLayer);
    }

    [ClientRpc]
    public void Rpc_CrossFadeAnim(string _animName, float _animFadeTime, int _animLayer)
    {
        _creepAnim.CrossFadeInFixedTime(_animName, _animFadeTime, _animLayer);
    }

    /// <summary>
    /// The delay is waited out in seconds on each client before the crossfade starts.
    /// </summary>
    [ServerCallback]
    public void Server_CrossFadeAnimTimed(string _animName, float _animFadeTime, int _animLayer, float _delay)
    {
        Rpc_CrossFadeAnim_Timed(_animName, _animFadeTime, _animLayer, _delay);
    }

    [ClientRpc]
    public void Rpc_CrossFadeAnim_Timed(string _animName, float _animFadeTime, int _animLayer, float _delay)
    {
        StartCoroutine(CrossFadeAnim_Timed(_delay, _animName, _animFadeTime, _animLayer));
    }

    public IEnumerator CrossFadeAnim_Timed(float _time, string _animName, float _animFadeTime, int _animLayer)
    {
        yield return new WaitForSeconds(_time);

        _creepAnim.CrossFadeInFixedTime(_animName, _animFadeTime, _animLayer);
        yield break;
    }
    #endregion

    #region Pop Callbacks
    [ClientCallback]
    public void Animation_Callback(string _animName)
    {
    }
    #endregion

    #endregion
}
