using UnityEngine;

/// <summary>
/// Anchor of an entity's floating numbers; _xDir holds the side (true = right) each of the 16
/// rotating number slots drifts to. Spawns the numbers, reusing the ones returned to the pool.
/// </summary>
public class FloatingRoot : MonoBehaviour
{
    public bool[] _xDir = new bool[16];
    public FloatingValue _floatingValuePrefab;

    /// <summary>
    /// Shows a number at this root: an inactive (pooled) child is reused, else a new one is made.
    /// </summary>
    public FloatingValue Spawn(int _value)
    {
        FloatingValue _fv = null;
        foreach (FloatingValue _child in GetComponentsInChildren<FloatingValue>(true))
            if (!_child.gameObject.activeSelf) { _fv = _child; break; }
        if (_fv == null)
        {
            if (_floatingValuePrefab == null) return null;
            _fv = Instantiate(_floatingValuePrefab, transform.position, transform.rotation);
            _fv.transform.SetParent(transform);
        }
        _fv._value = _value;
        if (_fv._textMesh != null) _fv._textMesh.text = _value.ToString();
        _fv.transform.position = transform.position;
        _fv.gameObject.SetActive(true);
        return _fv;
    }
}
