using UnityEngine;
using Mirror;
using System.Linq; //<- for queries

public partial class PlayerCombat : NetworkBehaviour
{   
    #region Player Refs
    /// <summary>
    /// References to the player's sibling components, shared by the combat partials below.
    /// </summary>
    public Player _player;
    public PlayerMove _pMove;
    public PlayerInventory _pInventory;
    public PlayerCasting _pCasting;
    public PlayerEquipment _pEquipment;
    public PlayerVisual _pVisual;
    public PlayerSound _pSound;
    public PlayerStats _pStats;
    public StatusEntity _statusEntity;
    #endregion

    #region Combat Prerequisites
    [Header("Weapon Sheathing", order = 2)]
    [SyncVar(hook = nameof(OnWeaponSheatheChange))] public WeaponSheatheCondition _currentSheathCondition;
    [SerializeField] public float _commandBufferTimer; //<- buffer for triggering an action/command
    [SerializeField] public float _quickSwapBufferTimer;
    /// <summary>
    /// Time during which the weapon controls are in use for switching weapon stances.
    /// </summary>
    public float _switchWeaponBuffer; //time when weapon controls in-use for switching weapon "stances"
    public float _currentCommandTimer;
    public bool _commandBuffer; //<- identifies if a command can be used, e.g switching weapon stance

    [Header("Player Combat Params", order = 3)]
    public ScriptableWeaponType _currentScriptableWeaponType;
    public ScriptableWeaponType _unarmedScriptableWeaponType;
    public WeaponTypeCombatParams _setWepTypeCombatParams;

    [Space]
    public int _currentSwingState; //<-- selected swing
    public float _lastClickedTime;
    public float _focusWindowBuffer; //<- TTL
    public float _lockControlBuffer;
    public float _attackControlBuffer;
    public float _currentAttackConditionBuffer;
    public int _maxSwingState; //max no. of swings each attack type

    [Header("Equipped Weaponry", order = 4)]
    public ScriptableWeapon _equippedWeapon;
    public ScriptableShield _equippedShield;
    /// <summary>
    /// Server-owned; the host flips it directly while a client only mirrors it on its own animator.
    /// </summary>
    [SyncVar] public bool _isUsingAltWeapon;

    public bool _isDisarmed;
    public bool _isUnarmed;
    [Space]
    [HideInInspector] public EquipData _foundWeaponEquip;
    [HideInInspector] public EquipData _foundAltWeaponEquip;
    [HideInInspector] public EquipData _foundShieldEquip;
    #endregion

    #region Combat Modifier/Params
    [Header("Hitbox Params", order = 5)]
    [SyncVar] public DamageType _damageTypeOverride;
    /// <summary>
    /// When set, the server keeps the current override instead of taking the damage type from the
    /// selected swing.
    /// </summary>
    [SyncVar] public bool _useDamageTypeOverride; //<- overrides current weapon damage type for special abilities ( across network during use )

    [Space]
    public BoxCollider _meleeHitBox;
    public BoxCollider _meleeJumpHitBox;
    public BoxCollider _meleeJumpLandHitBox;
    public BoxCollider _meleeChargeHitBox;
    [Space]
    public CombatCollider _meleeDamageCollider;
    public CombatCollider _meleeJumpDamageCollider;
    public CombatCollider _meleeJumpLandDamageCollider;
    public CombatCollider _meleeChargeCollider;

    [Header("Ranged Weapon Params", order = 6)]
    public Transform _rangeWeaponBulletPos; //ensure that a specific "path" is being traversed
    #endregion

    #region Air Attack Parameters
    [Header("Jump Attacking", order = 7)]
    public Transform _airAttackCastPos;
    public bool _allowComboResetBuffer; //<- TTL buffer for combo attack combinatory resetting
    public float _attackSwingCooldown;
    public float _maxComboResetBuffer;
    public float _currentComboResetBuffer;
    public float _currentAttackCommandBuffer;
    public float _airAttackLock;
    public bool _isAirAttacked; //has the user made a downward surface attck in mid-air
    public bool _localAirAttackInput;
    public bool _detectGroundFromAirAttack;
    /// <summary>
    /// A jump attack is only allowed once this has counted down to zero or below.
    /// </summary>
    public float _jumpAttackBuffer; //the earliest time the player can input a land attack
    #endregion

    #region Charge Attack Parameters
    [Header("Charge Attacking", order = 8)]
    public float _maxChargeInputBuffer; //<- action contigency buffer
    public float _chargeAttackCooldown;
    public bool _isChargingWeapon; //<- "isAttacking" = false

    public float _currentChargeBuffer;
    public int _currentChargeInterval;
    public int _maxChargeInterval; // <-- dependent on max swing state
    #endregion

    #region Blocking Parameters 
    [Header("Blocking", order = 9)]
    [SyncVar(hook = nameof(OnBlockingChange))] public bool _isBlocking; //is the use allowed to block
    [SyncVar] public bool _inParryWindow; //is the block able to json; parries

    public bool _localBlockingInput; //if blocking input is triggered, client tells server
    public float _blockControlBuffer;
    public float _attackBlockBuffer;
    public float _jumpAttackBlockBuffer;
    public float _parryChanceBuffer;
    public float _parryChanceModifier; //+0.1f incrementation      
    public float _staminaReductionRate; //multiplier
    #endregion

    #region weapon-swap related 
    public bool _weaponSwapQueued;
    public bool _withinAttackQueue;
    #endregion

    #region unity funcs for inputs
    public void OnApplicationFocus(bool focus){
        // Losing focus stops attacks and also halts stamina regeneration; regaining focus
        // re-enables attacks only.
        _canAttack = focus;

        if(focus == false && _statusEntity._canRegenStamina)
            _statusEntity._canRegenStamina = false;
    }
    #endregion
}
