using System.Linq;
using UnityEngine;

/// <summary>The in-game interface's data assets: the conditions as their assets hold them.</summary>
public partial class Assets
{
    public ScriptableStatusCondition _blessing;

    partial void Make_Interface()
    {
        // Poison weakens attack by 2 for 5 seconds; a blessing strengthens it by 5 for 3. Both show their icon on the HUD.
        var poison = _condition;
        (poison._duration, poison._statStruct._atk, poison._conditionDescription) = (5f, -2, "Attack down.");
        _blessing = New<ScriptableStatusCondition>("Blessing", b => { b._conditionName = "Blessing"; (b._duration, b._statStruct._atk, b._conditionDescription) = (3f, 5, "Attack up."); });
        foreach (var c in new[] { poison, _blessing })
            (c._displayConditionOnUI, c._applyConditionOnRecieve, c._conditionIcon) = (true, true, new Sprite { name = c._conditionName });
    }

    partial void Bank_Interface(StatLogics s) => s._cachedConditions = s._cachedConditions.Append(_blessing).ToArray();
}
