using UnityEngine;

/// <summary>
/// How an armor piece is shown on one race: the race and the kind of piece displayed.
/// </summary>
[System.Serializable]
public class RaceArmorRender
{
    public ScriptablePlayerRace _race;
    public HRA_ArmorDisplayType _hraArmorDisplayType;
}

//kind of head piece shown; the value is the child index in the item's helm container
public enum HRA_ArmorDisplayType { Helm, Mask, Tiara }
