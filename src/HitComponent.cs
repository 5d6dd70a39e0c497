using UnityEngine;

/// <summary>What kind of entity a hit component's parent is.</summary>
public enum HitComponentParentTag { None, Player, Creep, Object }

/// <summary>
/// Hurtbox of an entity: hits landing on it are taken by the StatusEntity of its parent.
/// </summary>
public class HitComponent : MonoBehaviour
{
    public HitComponentParentTag _hitComponentParentTag;
    public StatusEntity _parentStatusEntity;

    public void Awake()
    {
        _parentStatusEntity = GetComponentInParent<StatusEntity>();
    }
}
