using UnityEngine;

/// <summary>
/// Places a player's race model for the scenes that show it apart from the world (character
/// select, character creator, player editor, swimming preview).
/// </summary>
public class PlayerAppearanceApply : MonoBehaviour
{
    [Header("Separate Scene Positions")]
    public Transform _playerSelectPoint;
    public Transform _characterCreatorPoint;
    public Transform _playerEditorPoint;
    [SerializeField] public Vector3 _swimmingOffset = new Vector3(0f, -0.5f, 0f);

    /// Moves the race model of `_player` to the point of the scene its appearance says it is shown in.
    public void Iterate_SeperateScenePosition(Player _player, PlayerAppearanceStruct _appearance)
    {
        GameObject _model = _player._pVisual._raceModelObject;
        if (_model == null)
            return;

        Transform _point = _appearance._inPlayerSelect ? _playerSelectPoint
            : _appearance._inCharacterCreator ? _characterCreatorPoint
            : _appearance._inPlayerEditor ? _playerEditorPoint : null;

        if (_point != null)
        {
            _model.transform.position = _point.position;
            _model.transform.rotation = _point.rotation;
        }
        else if (_appearance._inSwimming)
        {
            _model.transform.localPosition = _swimmingOffset;
        }
    }
}
