using UnityEngine;

/// <summary>
/// Combat mastery of an entity: its rank scales the stats its attributes give.
/// </summary>
public class CombatMastery : MonoBehaviour
{
    [Range(0, 100)]
    public int _masteryLevel;
    [Tooltip("Added stat fraction per mastery level, e.g. 0.01 = +1% per level.")]
    public float _masteryBonusPerLevel = 0.01f;

    /// <summary>
    /// Multiplier applied to mastery-scaled stats (1 at level 0).
    /// </summary>
    public float Get_MasteryMultiplier()
    {
        return 1f + _masteryLevel * _masteryBonusPerLevel;
    }
}
