using System.Linq;
using UnityEngine;

/// <summary>The in-game interface's data assets: the conditions as their assets hold them, and the stats page's attributes.</summary>
public partial class Assets
{
    public ScriptableStatusCondition _blessing;
    public ScriptableStatAttribute[] _statAttributes;

    partial void Make_Interface()
    {
        // Poison weakens attack by 2 for 5 seconds; a blessing strengthens it by 5 for 3. Both show their icon on the HUD.
        var poison = _condition;
        (poison._duration, poison._statStruct._atk, poison._conditionDescription) = (5f, -2, "Attack down.");
        _blessing = New<ScriptableStatusCondition>("Blessing", b => { b._conditionName = "Blessing"; (b._duration, b._statStruct._atk, b._conditionDescription) = (3f, 5, "Attack up."); });
        foreach (var c in new[] { poison, _blessing })
            (c._displayConditionOnUI, c._applyConditionOnRecieve, c._conditionIcon) = (true, true, new Sprite { name = c._conditionName });
        // The stats page's attributes, in the order of the class's four: a point of sturdiness gives 20 max health.
        _statAttributes = new[] { "SVT", "CRD", "FCS", "FIT" }.Select(abr => New<ScriptableStatAttribute>(abr, a => a._attributeAbr = abr)).ToArray();
        _statAttributes[0]._attributeMod_MaxHealth = 2;
    }

    partial void Bank_Interface(StatLogics s) => s._cachedConditions = s._cachedConditions.Append(_blessing).ToArray();
}
