using UnityEngine;

/// <summary>The creeps' and combat objects' data assets.</summary>
public partial class Assets
{
    partial void Make_Creeps()
    {
        // The poison's visual: a condition object that follows the poisoned entity.
        _condition._conditionObject = SceneFill.Prefab("Poison (Visual)", typeof(ConditionObject));
        _condition._duration = 5;
        // A slain slime comes back 5 s after its death.
        _creep._respawnBuffer = 5;
        // It notices a player within 10 for sure.
        _creep._detectionRadius = 10;
        _creep._awarenessChance = 100;
    }
}
