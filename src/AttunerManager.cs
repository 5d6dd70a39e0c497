using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The attuner's window, opened from an NPC's dialog: it attunes the local player to the waypoint of
/// the map they stand in, so that portal can be travelled to later.
/// </summary>
public class AttunerManager : MonoBehaviour
{
    public static AttunerManager _current;

    [SerializeField] public MenuElement _attunerMenuElement;
    [SerializeField] public Text _attunerStatusText;

    public void Awake()
    {
        _current = this;
    }

    public void Handle_AttunerSetup()
    {
        Player _player = Player._mainPlayer;
        if (_player == null) return;
        if (_player._waypointAttunements == null) _player._waypointAttunements = new System.Collections.Generic.List<string>();

        bool _isNew = !_player._waypointAttunements.Contains(_player._mapName);
        if (_isNew) _player._waypointAttunements.Add(_player._mapName);

        if (_attunerStatusText != null)
            _attunerStatusText.text = (_isNew ? "Attuned to " : "Already attuned to ") + _player._mapName;
    }
}
