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
    public bool _isDead, _isWounded, _isKnockedDown, _isStaggered, _isStaggerDamaged, _isStunned, _isHoldingObject;
    public bool _isSheathingWeapon, _isUnSheathingWeapon, _weaponCastingCondition, _spellCastingCondition;
    public float _selfControlDisableTimer, _weaponChargeTTLBuffer;
    /// <summary>Set while a supporting skill keeps the player from flinching.</summary>
    public bool _supportingSkillFlinch;
    /// <summary>Skill hooks run when a dash is cancelled into a jump (each returns its routine).</summary>
    public static event System.Func<IEnumerator> _updateSkill_dashCancel;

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
    /// Finds the equipped main weapon, the second (alternative) weapon and the shield among the
    /// player's equipment; the weapon in hand is the alternative one while it is in use.
    /// </summary>
    public void Handle_EquippedWeaponry()
    {
        _foundWeaponEquip = _foundAltWeaponEquip = _foundShieldEquip = null;
        if (_pEquipment != null && _pEquipment._equips != null)
        {
            foreach (EquipData _equip in _pEquipment._equips.Values)
            {
                if (_equip == null) continue;
                if (_equip._scrip is ScriptableWeapon)
                {
                    if (_foundWeaponEquip == null) _foundWeaponEquip = _equip;
                    else if (_foundAltWeaponEquip == null) _foundAltWeaponEquip = _equip;
                }
                else if (_equip._scrip is ScriptableShield && _foundShieldEquip == null) _foundShieldEquip = _equip;
            }
        }

        EquipData _inHand = _isUsingAltWeapon && _foundAltWeaponEquip != null ? _foundAltWeaponEquip : _foundWeaponEquip;
        _equippedWeapon = _inHand != null ? _inHand._scrip as ScriptableWeapon : null;
        _equippedShield = _foundShieldEquip != null ? _foundShieldEquip._scrip as ScriptableShield : null;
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
            _currentCommandTimer = _quickSwapBufferTimer;
        }
        _weaponSwapQueued = false;
    }

    public void Client_CancelWeaponSwap()
    {
        _weaponSwapQueued = false;
    }
    #endregion
}
