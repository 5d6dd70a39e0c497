using Mirror;
using UnityEngine;

/// <summary>
/// The trait editor of a dungeon instance: the server opens or closes it for the instance it
/// belongs to, and every client shows or hides the editor object to match.
/// </summary>
public class InstanceTraitObject : NetworkBehaviour
{
    [Header("Instance Trait Editor")]
    [SerializeField] public GameObject _traitEditorObject;
    [SyncVar] public GameObject _traitInstanceObject;
    [SyncVar(hook = nameof(On_TraitEditorChange))] public bool _traitEditorOpen;

    [ServerCallback]
    public void Server_InitTraitEditor(GameObject _instanceObject, bool _open)
    {
        _traitInstanceObject = _instanceObject;
        _traitEditorOpen = _open;
        if (_traitEditorObject != null)
            _traitEditorObject.SetActive(_open);
    }

    public void On_TraitEditorChange(bool _old, bool _new)
    {
        if (_traitEditorObject != null)
            _traitEditorObject.SetActive(_new);
    }
}
