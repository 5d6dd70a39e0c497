using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Flags the status entity while equipped; End clears it. The inspector caps
/// _manaRegenerationAdjust at 0.8.
/// </summary>
public class SkillBehavior_manaflow : SkillObjectBehavior
{
    // _statusEntity (the caster's) comes from SkillObjectBehavior.
    [Header("Manaflow Skill Object")]
    [SerializeField]
    [Range(0f, 0.8f)]
    public float _manaRegenerationAdjust;

    [MethodImpl(MethodImplOptions.NoInlining)]
    // Init_SkillBehavior -> Called by parent "SkillObject.cs" to start script on Skill Object
    public override void Init_SkillBehavior()
    {
        _statusEntity.effManaflowEquipped = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    // End_SkillBehavior -> Called by parent "SkillObject.cs" to end script on Skill Object
    public override void End_SkillBehavior()
    {
        _statusEntity.effManaflowEquipped = false;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    // Update_SkillBehavior -> Called by parent "SkillObject.cs" at once per update to adjust Skill Effect behavior, if needed at all
    public override void Update_SkillBehavior()
    {
        
    }
}
