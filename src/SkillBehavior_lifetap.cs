/*
 * On the server, while the caster has a target, sets the caster's _damageAbsorbtion to the skill
 * rank as a fraction, setting the rank up on the first frame that has a target; it drops to 0 with
 * no target, with a dead target, or when the skill ends.
 */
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
        _statusEntity._damageAbsorbtion = 0f;
        _isInitialized = false;
    }
       
    public override void Update_SkillBehavior()
    {
        if (!_myPlayer.isServer) return;

        if (_myPlayer._pTargeting._targetedEntity == null)
        {
            _statusEntity._damageAbsorbtion = 0f;
            return;
        }

        if(!_isInitialized)
        {
            Init_SkillBehavior();
            _isInitialized = true;
        }

        _statusEntity._damageAbsorbtion = _maxHealthUsage;

        if (_myPlayer._pTargeting._targetedEntity._currentHealth <= 0)
        {
            _statusEntity._damageAbsorbtion = 0;
        }       
    }

    public override void Init_SkillBehavior()
    {
        StatusEntity status = _statusEntity;

        _skillObject._skillData._skillRank = _setRank;

        // Rank 25 gives 0.25; rank 150 is clamped to 1.
        _maxHealthUsage = Mathf.Clamp01(_skillObject._skillData._skillRank * 0.01f);
        status._damageAbsorbtion = _maxHealthUsage;
    }
}
