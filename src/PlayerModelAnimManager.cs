/*
 * Drives a player's model from outside calls. Each frame, Update picks the ground material used
 * for footsteps, with water overriding the surface from PlayerMove. For the local player, it also
 * switches tail motion and the chat-bubble canvases. The many small public methods each push one
 * value or action into the sibling player components that Awake finds. They open and close combat
 * hit boxes, give attacks a jump followed by a delayed forward push, gate jumps and spins on the
 * move state, and play effects and sounds. Timed steps run as coroutines started on _player.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

public class PlayerModelAnimManager : MonoBehaviour
{
    public Player _player;
    public PlayerMove _pMove;
    public PlayerCombat _pCombat;
    public PlayerVisual _pVisual;

    public PlayerSound _pSound;
    public PlayerWater _pWater;
    public PlayerRaceModel _raceModel;
    public RaceModelEquipDisplay _raceModelED;

    // STATE
    public GroundMaterial _walkGroundMaterial;
    [Space]
    public ParticleSystem[] _weaponChargeEffects;
    public GameObject[] _animationSpawnObjects;

    // ATTACK
    public float _jumpForce;
    public float _forwardJumpForce;
    public float _gravityModForce;

    // DAMAGE
    public bool _isRandomRotated;

    #region SETTER - FUNCTIONS


    #region CONDITION - TRIGGERING

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Validate_PlayerCondition()
    {
        // Unity's Vector3 equality allows only a tiny tolerance, so a model scaled even slightly
        // away from one fails this check.
        return this.transform.localScale == new Vector3(1.0f, 1.0f, 1.0f);
    }

    #endregion

    #endregion



    #region UNITY CALDERA

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Awake()
    {
        // References already set in the inspector are kept. Most are looked up on this object or
        // its parents, but the race model and equip display are searched on this object only.
        if (_player == null)
            _player = this.gameObject.GetComponentInParent<Player>();
        if (_pMove == null)
            _pMove = this.gameObject.GetComponentInParent<PlayerMove>();
        if (_pCombat == null)
            _pCombat = this.gameObject.GetComponentInParent<PlayerCombat>();
        if (_pVisual == null)
            _pVisual = this.gameObject.GetComponentInParent<PlayerVisual>();

        if (_pSound == null)
            _pSound = this.gameObject.GetComponentInParent<PlayerSound>();
        if (_pWater == null)
            _pWater = this.gameObject.GetComponentInParent<PlayerWater>();
        if (_raceModel == null)
            _raceModel = this.gameObject.GetComponent<PlayerRaceModel>();
        if (_raceModelED == null)
            _raceModelED = this.gameObject.GetComponent<RaceModelEquipDisplay>();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Set_TailMovementCondition()
    {
        // GetChild(0) needs this object to have at least one child, and the tail is looked up
        // again on each of the next two lines.
        if (this.gameObject.transform.GetChild(0).GetComponentInChildren<PlayerFeatheryTail>() != null)
        {
            Canvas[] canvasParents = this.gameObject.transform.GetChild(0).GetComponentInChildren<PlayerFeatheryTail>()._dynamicChatBubbleNameUIParents;
            this.gameObject.transform.GetChild(0).GetComponentInChildren<PlayerFeatheryTail>()._isTailMotionActivated = this.Validate_PlayerCondition();
            for (int i = 0; i < canvasParents.Length; i++)
                canvasParents[i].enabled = (!_pWater._isUnderWater && !_pWater._isFallingInWater);
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Update()
    {
        // This runs for every player instance and reads _pWater and _pMove without null checks, so
        // Awake must have found both.
        this.Detect_GroundMaterialType();

        if (_player != null && _player.isLocalPlayer)
            this.Set_TailMovementCondition();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Detect_GroundMaterialType()
    {
        if (_pWater._isUnderWater || _pWater._isFallingInWater)
            _walkGroundMaterial = GroundMaterial.WATER;
        else
            _walkGroundMaterial = _pMove._groundMaterial;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Set_WeaponChargeColors()
    {
        for (int i = 0; i < _weaponChargeEffects.Length; i++)
        {
            ParticleSystem.MainModule main = _weaponChargeEffects[i].main;
            // The first trail colour of the equipped weapon is used; writing through the
            // MainModule copy applies it to the particle system.
            main.startColor = _player._pCombat._equippedWeapon.trailColors[0];
        }
    }


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Set_AttackControlLockBuffer(float _value)
    {
        _pCombat._attackControlBuffer = _value;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Init_AttackMoveForce()
    {
        _player._pVisual._visualAnimator.SetFloat("attackDampenLerp", 0.8f);
        _player._pVisual._visualAnimator.SetInteger("attackState", (int)_player._pCombat._attackState);

        _player._pMove.StateToAir();
        // Only the vertical speed is replaced, with x and z kept. With transform.up at (0,1,0) and
        // _forwardJumpForce at 5, y becomes 5.
        _player._pMove._rigidBody.velocity = new Vector3(_player._pMove._rigidBody.velocity.x, this.transform.up.normalized.y * _forwardJumpForce, _player._pMove._rigidBody.velocity.z);

        // The forward push waits in a coroutine owned by _player, so its lifetime follows that
        // component rather than this one.
        _player.StartCoroutine(this.Init_ApplyAttackForce(1.0f, _pCombat.attack_forwardForceMultiplier));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Init_ChargeAttackMoveForce()
    {
        _player._pVisual._visualAnimator.SetFloat("attackDampenLerp", 0.5f);
        _player._pVisual._visualAnimator.SetInteger("attackState", (int)_player._pCombat._attackState);

        _player._pMove.ClearSpeedBuff();
        _player._pMove.StateToAir();
        // This is twice the normal attack's lift: with the same numbers as above, y becomes 10.
        _player._pMove._rigidBody.velocity = new Vector3(_player._pMove._rigidBody.velocity.x, this.transform.up.normalized.y * (_forwardJumpForce * 2), _player._pMove._rigidBody.velocity.z);

        // The charge push is 5% of the normal forward multiplier, so a multiplier of 20 gives a
        // forward force of 1.
        _player.StartCoroutine(this.Init_ApplyAttackForce(1.25f, _pCombat.attack_forwardForceMultiplier * 0.05f));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public IEnumerator Init_ApplyAttackForce(float _dampen, float _force)
    {
        // Real-time wait, so the 0.05 s delay ignores Time.timeScale.
        yield return new WaitForSecondsRealtime(0.05f);

        _player._pVisual._visualAnimator.SetFloat("attackDampenLerp", _dampen);
        // The horizontal velocity is set, not added, and y is kept so the earlier lift survives.
        // Because only x and z of the normalized forward vector are used, a tilted model gets less
        // than _force horizontally.
        _player._pMove._rigidBody.velocity = new Vector3(this.transform.forward.normalized.x * _force, _player._pMove._rigidBody.velocity.y, this.transform.forward.normalized.z * _force);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Init_RangedWeaponAttack(int _swingState)
    {
        if (_player._pCombat._currentScriptableWeaponType._isRangedWeapon)
        {
            // The swing state is stored before the spawn coroutine is started.
            _player._pCombat._currentSwingState = _swingState;

            _player.StartCoroutine(_player._pCombat.Init_StartSpawn());

            PlayWeaponSwingSound();
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Init_HitboxCollider()
    {
        // The swing's active frames: its damage collider opens (the server syncs the hit box to it).
        _pCombat._meleeDamageCollider.enabled = true;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Init_HitboxColliderPercent(float _percentage)
    {
        // A swing that deals a share of its damage: its collider opens at that share.
        _pCombat._meleeDamageCollider._damagePercent = _percentage;
        // The share is written before the collider opens, so the hit already uses it.
        Init_HitboxCollider();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Init_JumpHitboxCollider()
    {
        _pCombat._meleeJumpDamageCollider.enabled = true;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Init_JumpLandHitboxCollider()
    {
        _pCombat._meleeJumpLandDamageCollider.enabled = true;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Init_ChargeHitboxCollider()
    {
        _pCombat._meleeChargeCollider.enabled = true;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public IEnumerator Reset_Hitboxes()
    {
        // The yield puts the close at least one frame after the call, even though the delay is
        // tiny.
        yield return new WaitForSecondsRealtime(0.005f);
        // The swing's active frames are over: every damage collider closes.
        foreach (CombatCollider _col in new[] { _pCombat._meleeDamageCollider, _pCombat._meleeJumpDamageCollider, _pCombat._meleeJumpLandDamageCollider, _pCombat._meleeChargeCollider })
            _col.enabled = false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Init_ResetAllHitboxes()
    {
        _player.StartCoroutine(this.Reset_Hitboxes());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Init_IFrameTime()
    {
        // Invulnerability is granted only while health is above zero, so a dead player gets none.
        if (_player._statusEntity.Networkhealth > 0)
            _player.Set_IFrame(0.75f);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Set_WeaponForce(int _index)
    {
        // The int argument becomes the multiplier directly, for example 2 sets it to 2.
        _pCombat._weaponForceMultiplier = _index;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Init_ChargeEffect(int _value)
    {
        // Colours are refreshed only when the requested state differs from the first effect's
        // current state. An empty array throws here.
        if (_weaponChargeEffects[0].gameObject.activeSelf != _value.ValidateInt())
        {
            Set_WeaponChargeColors();
        }

        for (int i = 0; i < _weaponChargeEffects.Length; i++)
        {
            _weaponChargeEffects[i].gameObject.SetActive(_value.ValidateInt());
        }
    }
    #endregion
    #region SETTER - FUNCTIONS

    #region [MOVEMENT] - SETTER - JUMP-SPIN

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Set_JumpForce(float _value)
    {
        // Each of these three setters writes one multiplier on PlayerMove; this one sets the jump
        // multiplier.
        _player._pMove._jumpForceMultiplier = _value;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Set_ForwardForce(float _value)
    {
        _player._pMove._forwardForceMultiplier = _value;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Set_GravityForce(float _value)
    {
        // The value goes to PlayerMove's forward move decay multiplier.
        _player._pMove._forwardMoveDecayMultiplier = _value;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Init_AirLockCondition()
    {
        _player._pMove.Init_AirLockCondition();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Init_Jump()
    {
        // The jump fires only while PlayerMove reports an air lock.
        if (_player._pMove._isAirLocked)
            _player._pMove.Init_Jump();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Init_JumpGroundOnly()
    {
        // The jump fires only from the MOVING state, so it never fires mid-air.
        if (_player._pMove.playerState == PlayerMoveState.MOVING)
            _player._pMove.Init_Jump();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Init_VerticalSpin(float _value)
    {
        // Spin parameters change only while jumping or falling, so calls on the ground do nothing.
        if (_player._pMove.playerState == PlayerMoveState.JUMPING || _player._pMove.playerState == PlayerMoveState.FALLING)
        {
            _player._pVisual._visualAnimator.SetFloat("jumpVerticalSpin2D", _value);
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Init_HoriztonalSpin(float _value)
    {
        if (_player._pMove.playerState == PlayerMoveState.JUMPING || _player._pMove.playerState == PlayerMoveState.FALLING)
        {
            _player._pVisual._visualAnimator.SetFloat("jumpHorizontalSpin2D", _value);
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Set_ZRotation(float _value)
    {
        // Unlike the spins, the turning parameter is set in every move state.
        _player._pVisual._visualAnimator.SetFloat("jumpTurning2D", _value);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Reset_Spin()
    {
        // Only the horizontal spin is cleared, and only once the player is back in the MOVING
        // state.
        if (_player._pMove.playerState == PlayerMoveState.MOVING)
            _player._pVisual._visualAnimator.SetFloat("jumpHorizontalSpin2D", 0.0f);
    }

    #endregion
    #region [VISUAL] - SETTER - EFFECT-PLAYER

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Activate_AnimationObject(int _index)
    {
        // Objects are only switched on here. The index must lie inside the array.
        _animationSpawnObjects[_index].gameObject.SetActive(true);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Shake_Camera(float _distance)
    {
        // Only the distance varies; the other two arguments are always 0.1 and 0.01.
        _pMove.Shake_TopCamera(0.1f, _distance, 0.01f);
    }


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void PlayDashEffect()
    {
        if (_player.isLocalPlayer)
        {
            // The run cloud plays only for the local player while moving and running.
            if (_pMove.playerState == PlayerMoveState.MOVING && _pMove._isPlayerRunning)
                _pMove._runCloudEffect.Play();
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void PlayKnockbackCloudEffect()
    {
        // This plays only once health is zero or below.
        if (_player._statusEntity.Networkhealth <= 0)
            _pVisual._knockbackCloudEffect.Play();
    }


    #endregion
    #region [AUDIO] - SETTER - SOUND-PLAYER


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void PlaySound(int _index)
    {
        _pSound.Set_PlaySound(_pSound._aSrcGeneral, _index);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void PlayJumpSound()
    {
        _pSound.Set_PlaySound(_pSound._aSrcJump, 0);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void PlayWeaponSwingSound()
    {
        _pSound.Set_PlaySound(_pSound._aSrcCombat, 1);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void PlayWeaponTakeOutSound()
    {
        _pSound.Set_PlaySound(_pSound._aSrcCombat, 2);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void PlayFootstep()
    {
        // Each material maps to its own block of clip indexes. Random.Range with ints excludes the
        // upper bound, so WOOD picks from 4 to 8 and GRASS from 0 to 3. The rest follow the same
        // pattern, with WATER picking from 29 to 33. Any other material plays nothing.
        if (_player._pMove._isPlaying)
        {
            if (_walkGroundMaterial == GroundMaterial.WOOD)
                _pSound.Set_PlaySound(_pSound._aSrcFootstep, UnityEngine.Random.Range(4, 9));
            else if (_walkGroundMaterial == GroundMaterial.GRASS)
                _pSound.Set_PlaySound(_pSound._aSrcFootstep, UnityEngine.Random.Range(0, 4));
            else if (_walkGroundMaterial == GroundMaterial.FLOORBOARD)
                _pSound.Set_PlaySound(_pSound._aSrcFootstep, UnityEngine.Random.Range(9, 14));
            else if (_walkGroundMaterial == GroundMaterial.STONE)
                _pSound.Set_PlaySound(_pSound._aSrcFootstep, UnityEngine.Random.Range(14, 19));
            else if (_walkGroundMaterial == GroundMaterial.SAND)
                _pSound.Set_PlaySound(_pSound._aSrcFootstep, UnityEngine.Random.Range(19, 24));
            else if (_walkGroundMaterial == GroundMaterial.TILE)
                _pSound.Set_PlaySound(_pSound._aSrcFootstep, UnityEngine.Random.Range(24, 29));
            else if (_walkGroundMaterial == GroundMaterial.WATER)
                _pSound.Set_PlaySound(_pSound._aSrcFootstep, UnityEngine.Random.Range(29, 34));
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Init_EyeCondition(int _index)
    {
        // Only the index is stored; the equip display reads it to pick the eye, as the next method
        // does for the mouth.
        _raceModelED._facialEyeIndex = _index;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Init_MouthCondition(int _index)
    {
        _raceModelED._facialMouthIndex = _index;
    }
    #endregion
    #endregion
}
