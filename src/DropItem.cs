using UnityEngine;

/// <summary>
/// Entry of a drop table: the prefab dropped (which may carry scriptable presets/conditions).
/// </summary>
public class DropItem : MonoBehaviour
{
    public string _tag;
    public GameObject _gameObject;
}
