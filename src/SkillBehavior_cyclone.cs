/*
 * A spinning attack skill. OnEnable finds the caster's PlayerCombat and sets
 * _supportingSkillFlinch, which End clears. Each update applies the animation speed modifier and
 * turns the object, following the aim direction with stance off or spinning with stance on. It
 * destroys the cast object once the animation check passes.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class SkillBehavior_cyclone : SkillObjectBehavior
{
    [Header("Weapon Kick Skill")]
    [SerializeField]
    public RaceModelEquipDisplay _pRME;

    [SerializeField]
    public PlayerCombat _pCombat;

    public bool _isComplete;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        // Set on enable rather than in Init. It is cleared in End_SkillBehavior. The object sits
        // under its caster, whose PlayerCombat it takes when none is set.
        if (_pCombat == null) _pCombat = GetComponentInParent<PlayerCombat>();
        // Throws if no PlayerCombat is assigned or found in the parents.
        _pCombat._supportingSkillFlinch = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Init_SkillBehavior()
    {
        _isComplete = false;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Update_SkillBehavior()
    {
        float _animSpeed = _pCombat._pVisual._visualAnimator.GetFloat("_animSpeed");

        if (!_isComplete)
        {
            _pCombat._pVisual.ModifierAnimSpeed();
            if (GlobalVariables._stance == false)
            {
                _pVisual.GetDirectionFixed(gameObject);
            }
            else
            {
                // Spins about local Y by the animator's _animSpeed value times Time.deltaTime, so
                // an _animSpeed of 360 gives one turn per second.
                gameObject.transform.localEulerAngles = transform.localEulerAngles + new Vector3(0f, _animSpeed * Time.deltaTime, 0f);
            }
            if (_pCombat._pVisual.CheckAnimation(1f))
            {
                _isComplete = true;
                Destroy_CastObject(gameObject);
            }
        }
        else
        {
            Destroy_CastObject(gameObject);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void End_SkillBehavior()
    {
        _pCombat._supportingSkillFlinch = false;
        _isComplete = true;
    }
}
