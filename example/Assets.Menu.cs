using System.Linq;
using UnityEngine;

/// <summary>The menu's data: a second race to pick in character creation, and the armour dyes its outfit tab offers.</summary>
public partial class Assets
{
    public ScriptablePlayerRace _secondRace;
    public ScriptableArmorDye[] _armorDyes;

    partial void Make_Menu()
    {
        _secondRace = New<ScriptablePlayerRace>("Elf", r => { r._raceName = "Elf"; r._raceID = 1; r._raceModel = RaceModel("Elf Model"); r._racialSkills = new[] { _skill }; });
        _armorDyes = new[] { New<ScriptableArmorDye>("Plain Dye"), New<ScriptableArmorDye>("Red Dye") };
        foreach (var dye in _armorDyes) dye._itemName = dye.name;
    }

    partial void Bank_Menu(StatLogics s) => s._cachedRaces = s._cachedRaces.Append(_secondRace).ToArray();
}
