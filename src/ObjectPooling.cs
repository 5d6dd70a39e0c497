using System.Collections;
using UnityEngine;

/// <summary>
/// Pooled objects are switched off instead of destroyed, so they can be taken out again.
/// </summary>
public static class ObjectPooling
{
    /// <summary>Deactivates the object after the given seconds (unless it is gone by then).</summary>
    public static IEnumerator DeactivateObjectByTime(GameObject _pooledObject, float _time)
    {
        if (_time > 0) yield return new WaitForSeconds(_time);
        if (_pooledObject != null) _pooledObject.SetActive(false);
    }
}
