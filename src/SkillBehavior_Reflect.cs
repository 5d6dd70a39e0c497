using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// All three hooks are empty, so this behaviour adds nothing beyond what the skill object itself
/// does.
/// </summary>
public class SkillBehavior_Reflect : SkillObjectBehavior
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    // End_SkillBehavior -> Called by parent "SkillObject.cs" to end script on Skill Object
    public override void End_SkillBehavior()
    {
        
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    // Init_SkillBehavior -> Called by parent "SkillObject.cs" to start script on Skill Object
    public override void Init_SkillBehavior()
    {
        
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    // Update_SkillBehavior -> Called by parent "SkillObject.cs" at once per update to adjust Skill Effect behavior, if needed at all
    public override void Update_SkillBehavior()
    {
       
    }
}
