using UnityEngine;

/// <summary>
/// Small scene helpers shared by the UI scripts.
/// </summary>
public static class GlobalHelper
{
    /// <summary>
    /// The canvas object the given object draws on: its parent canvas, else the first canvas in the scene.
    /// </summary>
    public static GameObject GetCanvas(GameObject _object)
    {
        Canvas _canvas = _object != null ? _object.GetComponentInParent<Canvas>() : null;
        if (_canvas == null) _canvas = Object.FindObjectOfType<Canvas>();
        return _canvas != null ? _canvas.gameObject : null;
    }

    /// <summary>
    /// Plays a sound effect from its object: on a child source named after the group (made on first
    /// use, or fresh each time for a collection), 2D unless attached in 3D.
    /// </summary>
    public static void PlaySFX(SoundEffect_Data _data)
    {
        if (_data == null || _data._clip == null || _data._monoBehavior == null) return;
        Transform _parent = _data._monoBehavior.transform;
        string _name = string.IsNullOrEmpty(_data._groupName) ? "SFX" : _data._groupName;
        Transform _holder = _data._collection ? null : _parent.Find(_name);
        if (_holder == null)
        {
            GameObject _object = new GameObject(_name);
            _object.transform.SetParent(_parent, false);
            _object.AddComponent<AudioSource>();
            _holder = _object.transform;
            if (_data._collection) Object.Destroy(_object, Mathf.Max(_data._timeLength, 1f) + 0.1f);
        }
        AudioSource _source = _holder.GetComponent<AudioSource>();
        _source.pitch = _data._pitch;
        _source.spatialBlend = _data._attach3D ? 1f : 0f;
        _source.PlayOneShot(_data._clip, _data._volume);
    }

    /// <summary>1 for true, 0 for false (alpha and counter values).</summary>
    public static int ToInt(this bool _value) => _value ? 1 : 0;

    /// <summary>Destroys every child of the transform.</summary>
    public static void DeleteAllChildren(Transform _parent)
    {
        if (_parent == null) return;
        for (int i = _parent.childCount - 1; i >= 0; i--)
            Object.Destroy(_parent.GetChild(i).gameObject);
    }
}
