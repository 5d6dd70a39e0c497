/*
 * A guard skill that, while active, sets the caster's effBulwarkEquipped flag and hides the first
 * child of its parent transform. End undoes both. OnDestroy clears the flag again if the status
 * entity still exists, which also covers a destroy that never reached End.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class SkillBehavior_bulwark : SkillObjectBehavior
{
    // _statusEntity (the caster's) comes from SkillObjectBehavior.
    public PlayerCombat _pCombat;

    [Header("Bulwark Skill Object")]
    [SerializeField]
    public GameObject _bulwarkEffect;

    [SerializeField]
    [Range(0f, 1f)]
    public float _staminaPercentDecrease;

    [SerializeField]
    [Range(0f, 3f)]
    public float _parryStaggerModifier;

    [SerializeField]
    public float _parryTimeWindowModifier;


    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void End_SkillBehavior()
    {
        gameObject.transform.parent.GetChild(0).gameObject.SetActive(true);
        _statusEntity.effBulwarkEquipped = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Init_SkillBehavior()
    {
        _pCombat = _myPlayer._pCombat;
        gameObject.transform.parent.GetChild(0).gameObject.SetActive(false);
        _statusEntity.effBulwarkEquipped = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Update_SkillBehavior()
    {
        
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
        // Unity's overloaded null check also skips a status entity that has already been
        // destroyed.
        if(_statusEntity)
            _statusEntity.effBulwarkEquipped = false;
    }
}
