using Mirror;
using UnityEngine;

/// <summary>
/// Skill carrying the Blank buff: Heal RANK% of main target attack dmg per attack
/// </summary>
public class SkillBehavior_lifetap : SkillObjectBehavior
{
    [Header("Life Tap Behavior")]
    [Range(0,1)][SerializeField] public float _maxHealthUsage;
    [SerializeField] public int _setRank;

    public bool _isInitialized;

    //==========================================================
    //                      BEHAVIOR            
    //==========================================================

    public override void End_SkillBehavior()
    {
        // Ending the skill ends the effect on the player's status entity and lets the next update
        // set it up again.
        _statusEntity._effects._slowEffect.EndEffect_Trigger(_myPlayer._statusEntity);
        _isInitialized = false;
    }
       
    public override void Update_SkillBehavior()
    {
        if (!_myPlayer.isServer) return;

        if (_myPlayer._myAggroTarget == null)
        {
            // With no target the effect value is zeroed and setup is skipped.
            _statusEntity._effects._slowEffect.SetEffectState(_statusEntity, 0f);
            return;
        }

        // Setup runs once, on the first server update that has an aggro target.
        if(!_isInitialized)
        {
            Init_SkillBehavior();
            _isInitialized = true;
        }

        _statusEntity._effects._slowEffect.SetEffectState(_statusEntity, _slowRamp);

        // Once the effect duration runs out, the value set above is reset to zero.
        if (_statusEntity._effects._slowEffect._slowDuration <= 0)
        {
            _statusEntity._effects._slowEffect.SetEffectState(_statusEntity, 0);
        }       
    }

    public override void Init_SkillBehavior()
    {
        StatusAdd status = _statusEntity._effects._slowEffect;

        // The rank comes from _setRank before the lifesteal scaling is computed.
        currentRank.y = _setRank;

        _maxHealthUsage = EffectCalculation.ScalingEffect_DefenseImpactLifesteal(ref currentRank.y.intVal, ref status._health.y, ref status._InUse.y, ref _statusEntity.Defense, ref _statusEntity._effects._damageOutcome.intVal);
        status.Init_HealthBuff(_statusEntity, _maxHealthUsage == null ? 0 : _maxHealthUsage);
    }
}
