using UnityEngine;

// What the stats menu shows of an attribute: its short tag, tooltip, and the per-point gains it previews.
public partial class ScriptableStatAttribute
{
    [Header("Stats Menu")]
    public string _attributeAbr;                 // SVT, CRD, FCS, FIT or VIT
    public string _attributeTooltip => _attributeDescriptor;

    [Header("Stats Menu Preview (gain per point)")]
    public float _attributeMod_MaxHealth, _attributeMod_MaxMana, _attributeMod_MaxStamina;
    public float _attributeMod_Attack, _attributeMod_RangePower, _attributeMod_MagicPower;
    public float _attributeMod_Critical, _attributeMod_MagicCritical;
    public float _attributeMod_Defense, _attributeMod_MagicDefense, _attributeMod_Evasion, _attributeMod_Movespeed;
}
