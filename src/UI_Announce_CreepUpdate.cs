using UnityEngine;
using UnityEngine.UI;

/// <summary>Announcement panel telling the local player which creep they just defeated.</summary>
public class UI_Announce_CreepUpdate : MonoBehaviour
{
    public Text _creepUpdateText;
}
