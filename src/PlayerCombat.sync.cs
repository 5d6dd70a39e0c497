using UnityEngine;
using Mirror;
using System.Linq; //<- for queries

public partial class PlayerCombat
{
    #region server-side only ticks
    [ServerCallback]
    public void Server_HitBoxConditions()
    {
        //could theoretically all just be called by the local client in an Rpc callback for other clients
        //but if we are charging an attack, the damage type may differ from the OG type, so sync should happen always
        if(_canAttack){
            if(_meleeAndSwitching){
                int _swingState = _meleeMoveStateRef._moveTypeAnimSwingState;
                // Switching moves read the swing at the move's own animation swing state; that
                // index must be valid in both the main and alt swing lists.
                _damageTypeOverride = _meleeMoveStateRef._meleeInfo._isUsingAlternativWeaponWhenSwitching ? 
                (_isUsingAltWeapon ? _equippedWeapon.weaponType._combatParams._swingProperties[_swingState]._damageType :               _equippedWeapon.weaponType._combatParams._altSwingProperties[_swingState]._damageType) : 
                _equippedWeapon.weaponType._combatParams._swingProperties[_swingState]._damageType;
            }else{
                _damageTypeOverride = _useDamageTypeOverride?
                _damageTypeOverride : _setWepTypeCombatParams._swingProperties[_currentSwingState]._damageType;
            }
        }else{
            // While attacks are blocked, the damage collider is forced off and box syncing is
            // skipped.
            if(_meleeDamageCollider.enabled == true)
                _meleeDamageCollider.enabled = false;

            return;
        }


        _meleeHitBox.enabled = _meleeDamageCollider.enabled;
        _meleeJumpHitBox.enabled = _jumpAndAttackTypeLayer && _meleeJumpDamageCollider.enabled;

        if(_jumpAndAttackTypeLayer){
            _meleeJumpLandHitBox.enabled = _isGroundOrSlope && _meleeJumpLandDamageCollider.enabled;
            // During a jump attack the leg collider is moved down and forward to cover the slam;
            // otherwise it returns to its resting center.
            _pMove._legCollider.center = _meleeJumpDamageCollider.enabled? new Vector3(0, -0.375f,  0.75f) : new Vector3(0, -0.285f, 0);
        }

        _meleeChargeHitBox.enabled = _meleeChargeCollider.enabled;
    }
    #endregion
}
