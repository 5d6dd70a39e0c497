using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Mirror;

public partial class PlayerCombat
{
    #region Combat state types
    /// <summary>Melee details of a move that switches weapons mid-combo.</summary>
    [System.Serializable]
    public class MeleeInfo
    {
        public bool _isUsingAlternativWeaponWhenSwitching;
        public float _slowedWhileSwitchingVelocity;
    }

    /// <summary>The melee move being played: its animation swing index and its melee details.</summary>
    [System.Serializable]
    public class MeleeMoveState
    {
        public int _moveTypeAnimSwingState;
        public MeleeInfo _meleeInfo = new MeleeInfo();
    }

    /// <summary>Attack details of the current weapon.</summary>
    [System.Serializable]
    public class WeaponAttackInfo
    {
        public float _moveSlowdown;
    }

    /// <summary>Hooks raised by the attack flow; weaponAction fires when an attack goes off.</summary>
    [System.Serializable]
    public class AttackEvents
    {
        public UnityEvent weaponAction = new UnityEvent();
    }
    #endregion

    #region Combat state
    [Header("Combat State", order = 10)]
    public Animator _pAnimator;
    public int _locomotionLayerIndex;
    public List<string> _weaponAnimSwingTransitions = new List<string>();
    public AttackEvents _attackEvents = new AttackEvents();
    public MeleeMoveState _meleeMoveStateRef = new MeleeMoveState();
    public WeaponAttackInfo _weaponAttackInfo = new WeaponAttackInfo();
    public Transform _currentScriptureProjection;
    public Vector3 _lookDir;
    public GameObject _currentTarget;
    public GameObject _lockonTargetIndicator;

    public bool _canAttack, _canMove, _canJump, _canComboAttack, _canCastWep;
    public bool _isAttacking, _ceaseAttack, _inAttackQueue, _localAttackInput, _meleeAndSwitching, _isHeavySwing;
    public bool _isGrounded, _isGroundOrSlope, _isJumping, _jumpAndAttackTypeLayer;
    /// <summary>Dead while the player's status entity says so (synced by the server).</summary>
    public bool _isDead => _statusEntity != null && _statusEntity._syncIsDead;
    public bool _isWounded, _isKnockedDown, _isStaggered, _isStaggerDamaged, _isStunned, _isHoldingObject;
    public bool _isSheathingWeapon, _isUnSheathingWeapon, _weaponCastingCondition, _spellCastingCondition;
    public float _selfControlDisableTimer, _weaponChargeTTLBuffer;
    /// <summary>Set while a supporting skill keeps the player from flinching.</summary>
    public bool _supportingSkillFlinch;
    /// <summary>Skill hooks run when a dash is cancelled into a jump (each returns its routine).</summary>
    public static event System.Func<IEnumerator> _updateSkill_dashCancel;
    /// <summary>Attack move state: a slide along the ground after a lunge, and facing along the forced input.</summary>
    public bool isAttackSliding, _isFacingInput;
    public Vector3 slideDirection;
    /// <summary>Set by the swing's animation event; scales the weapon type's attack move force.</summary>
    public int _weaponForceMultiplier = 1;
    public float attack_forwardForceMultiplier => _currentScriptableWeaponType != null ? _currentScriptableWeaponType._attackMoveForce * _weaponForceMultiplier : 0f;
    [Header("Revive")]
    public float _reviveCooldown = 3f;

    /// <summary>Stage of the attack in progress, as the animator and the climbing checks read it.</summary>
    public AttackStage _attackState => _isChargingWeapon ? AttackStage._CHARGING : _isAttacking ? AttackStage._ATTACKING : AttackStage._IDLE;

    public Coroutine _meleeAttackRoutine, _meleeSetRoutine, _comboSequenceRoutine, _sheatheConditionRoutine;
    public Coroutine _blockStateRoutine, _blockStateRoutineTTL, _blockingRoutine;
    #endregion

    #region Combat logic
    /// <summary>Fills missing sibling references, starts unarmed and allows attacks and movement.</summary>
    public void Init_CombatLogic()
    {
        if (_player == null) _player = GetComponent<Player>();
        if (_pMove == null) _pMove = GetComponent<PlayerMove>();
        if (_pInventory == null) _pInventory = GetComponent<PlayerInventory>();
        if (_pCasting == null) _pCasting = GetComponent<PlayerCasting>();
        if (_pEquipment == null) _pEquipment = GetComponent<PlayerEquipment>();
        if (_pVisual == null) _pVisual = GetComponent<PlayerVisual>();
        if (_pSound == null) _pSound = GetComponent<PlayerSound>();
        if (_pStats == null) _pStats = GetComponent<PlayerStats>();
        if (_statusEntity == null) _statusEntity = GetComponent<StatusEntity>();
        if (_pAnimator == null) _pAnimator = _pVisual != null && _pVisual._visualAnimator != null ? _pVisual._visualAnimator : GetComponentInChildren<Animator>();

        _canAttack = _canMove = _canJump = _canCastWep = true;
        _isUnarmed = true;
        _currentScriptableWeaponType = _unarmedScriptableWeaponType;
        _setWepTypeCombatParams = _unarmedScriptableWeaponType != null ? _unarmedScriptableWeaponType._combatParams : null;
        _currentSwingState = 0;
    }

    /// <summary>
    /// Finds the weapons of the main and the alternative set (the one put on while that set was in
    /// hand) and the shield among the player's equipment; in hand are the weapon and shield worn.
    /// </summary>
    public void Handle_EquippedWeaponry()
    {
        _foundWeaponEquip = _foundAltWeaponEquip = _foundShieldEquip = null;
        if (_pEquipment == null || _pEquipment._equips == null) return;
        _pEquipment._equips.TryGetValue(nameof(ItemEquipType.Weapon), out _foundWeaponEquip);
        _pEquipment._equips.TryGetValue(PlayerEquipment._altWeaponKey, out _foundAltWeaponEquip);
        _pEquipment._equips.TryGetValue(nameof(ItemEquipType.Shield), out _foundShieldEquip);

        _equippedWeapon = _pEquipment._equipSyncStruct._items[(int)ItemEquipType.Weapon]?._eData as ScriptableWeapon;
        _equippedShield = _pEquipment._equipSyncStruct._items[(int)ItemEquipType.Shield]?._eData as ScriptableShield;
        if (_equippedWeapon == null) _isUnarmed = true;
    }

    /// <summary>
    /// Takes the weapon type in use (unarmed while sheathed off or without a weapon), its combat
    /// parameters and swing limits, reads the attack input and counts the combat timers down.
    /// </summary>
    public void Handle_WeaponParams()
    {
        bool _unarmed = _isUnarmed || _equippedWeapon == null || _equippedWeapon.weaponType == null || _currentSheathCondition == WeaponSheatheCondition.UNARMED;
        _currentScriptableWeaponType = _unarmed ? _unarmedScriptableWeaponType : _equippedWeapon.weaponType;
        if (_currentScriptableWeaponType != null)
        {
            _setWepTypeCombatParams = _currentScriptableWeaponType._combatParams;
            _maxSwingState = _currentScriptableWeaponType._maxSwingStates;
            _attackSwingCooldown = _currentScriptableWeaponType._attackSwingCooldown;
            _maxComboResetBuffer = _currentScriptableWeaponType._maxComboResetBuffer;
        }
        if (_currentSwingState > _maxSwingState) _currentSwingState = 0;

        if (_pMove != null && _pMove._playerController != null)
        {
            _isGrounded = _isGroundOrSlope = _pMove._playerController.isGrounded;
            _isJumping = !_isGrounded;
        }

        // Attacks go where the camera looks, flattened; without a camera, where the player faces.
        Camera _cam = Camera.main;
        _lookDir = _cam != null ? new Vector3(_cam.transform.forward.x, 0, _cam.transform.forward.z).normalized : transform.forward;

        _localAttackInput = _canAttack && !_isDisarmed && Input.GetMouseButton(0);
        _localAirAttackInput = _localAttackInput && _isJumping;
        _canComboAttack = _localAttackInput && !_isBlocking && !_isDead;

        float _dt = Time.deltaTime;
        if (_jumpAttackBuffer > 0) _jumpAttackBuffer -= _dt;
        if (_commandBufferTimer > 0) _commandBufferTimer = Mathf.Max(0, _commandBufferTimer - _dt);
        if (_currentComboResetBuffer > 0)
        {
            _currentComboResetBuffer = Mathf.Max(0, _currentComboResetBuffer - _dt);
            if (_currentComboResetBuffer == 0) _currentSwingState = 0;
        }
        if (_isChargingWeapon) _weaponChargeTTLBuffer += _dt;

        // A jump pressed during a dash cancels it: the skills hooked on the dash cancel run their routines.
        if (_updateSkill_dashCancel != null && _statusEntity != null && _statusEntity.isDash && _pMove != null && Input.GetButtonDown("Jump"))
            foreach (System.Func<IEnumerator> _routine in _updateSkill_dashCancel.GetInvocationList())
                StartCoroutine(_routine());
    }

    /// <summary>
    /// Holding the block input with a shield (and not attacking) raises the block on the server;
    /// a new block opens the parry window for _parryChanceBuffer seconds. Releasing drops it.
    /// </summary>
    public void Handle_BlockingCondition()
    {
        bool _wantsBlock = Input.GetMouseButton(1) && _equippedShield != null && _canAttack && !_isAttacking && !_isDead;
        if (_wantsBlock == _localBlockingInput) return;
        _localBlockingInput = _wantsBlock;
        Cmd_ApplyBlockCondition(_wantsBlock);
        if (_wantsBlock)
        {
            if (_blockStateRoutineTTL != null) StopCoroutine(_blockStateRoutineTTL);
            _blockStateRoutineTTL = StartCoroutine(Open_ParryWindow());
        }
    }

    public IEnumerator Open_ParryWindow()
    {
        _inParryWindow = true;
        yield return new WaitForSeconds(_parryChanceBuffer + _parryChanceModifier);
        _inParryWindow = false;
        _blockStateRoutineTTL = null;
    }

    /// <summary>
    /// Queues a weapon swap: it waits for the running attack to end and happens then, unless it was
    /// cancelled or the command timer from the last swap still runs.
    /// </summary>
    public IEnumerator Queue_WeaponSwap()
    {
        if (_weaponSwapQueued || _currentCommandTimer > 0) yield break;
        _weaponSwapQueued = true;
        yield return new WaitUntil(() => !_isAttacking || !_weaponSwapQueued);
        if (_weaponSwapQueued && CanQuickSwapWeapon(true))
        {
            Init_QuickSwapWeapon();
            Cmd_QuickSwapWeapon();
            // The set now in hand puts its weapon on (as Handle_EquippedWeaponry found it), while it is still held.
            EquipData _set = _isUsingAltWeapon ? _foundAltWeaponEquip : _foundWeaponEquip;
            if (_set != null && _pEquipment._pInventory._heldItems.Contains(_set._item)) _pEquipment.Init_EquipItem(_set._item);
            _currentCommandTimer = _quickSwapBufferTimer;
        }
        _weaponSwapQueued = false;
    }

    public void Client_CancelWeaponSwap()
    {
        _weaponSwapQueued = false;
    }

    /// <summary>Attack snapshot handed to the entity this player hits (the direction the blow came from).</summary>
    public CombatStruct Return_CombatStruct(Quaternion _rotation) => new CombatStruct(_rotation);

    /// <summary>Server: picks up the loaded equipment and starts sheathed with a weapon, unarmed without.</summary>
    [ServerCallback]
    public void Init_SetWeaponStance(Player _p)
    {
        _player = _p;
        Handle_EquippedWeaponry();
        _isUsingAltWeapon = false;
        _currentSheathCondition = _equippedWeapon != null ? WeaponSheatheCondition.SHEATHED : WeaponSheatheCondition.UNARMED;
    }

    /// <summary>Server: a player brought back to life loses its knock-down and hurt states and any attack in progress.</summary>
    [ServerCallback]
    public void Revive_Player()
    {
        _isKnockedDown = _isWounded = _isStunned = _isStaggered = _isStaggerDamaged = false;
        isAttackSliding = false;
        _statusEntity._syncIsDead = false;
        Server_InterruptCombat(true);
    }

    /// <summary>
    /// Server: after a respawn (cooldown type 0) attacks stay locked for the cooldown; other types
    /// (revived in place) also put the skills under the global cooldown for that time.
    /// </summary>
    [ServerCallback]
    public void Start_ServerCooldown(int _cooldownType, float _cooldown) => Target_StartCooldown(_cooldownType, _cooldown);

    [TargetRpc]
    public void Target_StartCooldown(int _cooldownType, float _cooldown)
    {
        if (_cooldownType != 0 && _pCasting != null) _pCasting.Set_Cooldown(0, _cooldown);
        StartCoroutine(Lock_AttacksFor(_cooldown));
    }

    public IEnumerator Lock_AttacksFor(float _time)
    {
        _canAttack = false;
        yield return new WaitForSeconds(_time);
        _canAttack = true;
    }

    /// <summary>Ranged weapons: fires the projectile of the current swing from the bullet position along the look direction.</summary>
    public IEnumerator Init_StartSpawn()
    {
        yield return new WaitForEndOfFrame();
        ScriptableWeaponProjectileSet _set = _equippedWeapon != null ? _equippedWeapon._weaponProjectileSet : null;
        if (_set == null || _set._projectiles.Length == 0) yield break;
        GameObject _prefab = _set._projectiles[Mathf.Clamp(_currentSwingState, 0, _set._projectiles.Length - 1)];
        Transform _from = _rangeWeaponBulletPos != null ? _rangeWeaponBulletPos : transform;
        GameObject _obj = Instantiate(_prefab, _from.position, Quaternion.LookRotation(_lookDir != Vector3.zero ? _lookDir : transform.forward));
        if (_obj.TryGetComponent(out ProjectileObject _proj)) _proj._parentTransform = transform;
    }

    /// <summary>
    /// Colour of the attribute (element) effects on the melee hitboxes: the equipped weapon's element
    /// colour when _useElement is set and it has one, else _color.
    /// </summary>
    public void Iterate_AttributeColors(bool _useElement, Color _color)
    {
        Color _attributeColor = _useElement && _equippedWeapon != null && _equippedWeapon._combatElement != null ? _equippedWeapon._combatElement._elementColor : _color;
        foreach (CombatCollider _col in new[] { _meleeDamageCollider, _meleeJumpDamageCollider, _meleeJumpLandDamageCollider, _meleeChargeCollider })
        {
            if (_col == null) continue;
            foreach (ParticleSystem _ps in _col.GetComponentsInChildren<ParticleSystem>(true)) { ParticleSystem.MainModule _main = _ps.main; _main.startColor = _attributeColor; }
        }
    }

    /// <summary>
    /// On landing: looks straight down for ground; on a slope (over about 5 degrees) an attack slide
    /// heads downhill, on flat ground it stops.
    /// </summary>
    public void Handle_MoveDownRaycast()
    {
        _isGroundOrSlope = Physics.Raycast(transform.position, Vector3.down, out RaycastHit _hit, 1.5f);
        if (_isGroundOrSlope && _hit.normal.y < 0.996f)
            slideDirection = new Vector3(_hit.normal.x, 0, _hit.normal.z).normalized;
        else isAttackSliding = false;
    }
    #endregion
}

/// <summary>Stage of a player's attack (the animator's "attackState" value).</summary>
public enum AttackStage { _IDLE, _ATTACKING, _CHARGING }
