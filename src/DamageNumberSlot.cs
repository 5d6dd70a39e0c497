using Mirror;
using TMPro;
using UnityEngine;

/// <summary>
/// One floating damage number in the canvas: follows its target, then fades out (the owner
/// destroys it once fully faded).
/// </summary>
public class DamageNumberSlot : NetworkBehaviour
{
    public GameObject _followObj;
    public Vector3 _offset;
    public Vector3 _mixOffset;
    public Vector2 _mixHorzRanger = new Vector2(0.25f, 0.25f);
    public Vector2 _mixVertRanger = new Vector2(0.1f, 0.1f);

    [Header("Display")]
    public TextMeshPro _text;
    public Color[] _floatTextColors = { Color.white, Color.red, new Color(0.5f, 0.5f, 0.5f), Color.green, new Color(0f, 1f, 1f) };
    public float _riseSpeed = 0.5f;
    public float _lifeTime = 1f;
    public float _fadeTime = 0.5f;
    private float _timer;
    private float _rise;

    public void Awake()
    {
        if (_text == null)
            _text = GetComponent<TextMeshPro>();
    }

    /// <summary>
    /// Places the number over its target, rising over time, and fades it once its life is up.
    /// </summary>
    public void Follow_TargetPoint()
    {
        _timer += Time.deltaTime;
        _rise += _riseSpeed * Time.deltaTime;
        if (_followObj != null)
            transform.position = _followObj.transform.position + _offset + _mixOffset + new Vector3(0f, _rise, 0f);

        if (_text != null && _timer > _lifeTime)
            _text.alpha = Mathf.Clamp01(1f - (_timer - _lifeTime) / Mathf.Max(0.01f, _fadeTime));
    }

    [Command(requiresAuthority = false)]
    public void Cmd_Set_FloatTextColor(NetworkIdentity _followObjID, FloatTextColor _floatTextColor, int _value)
    {
        if (_followObjID != null)
            _followObj = _followObjID.gameObject;
        if (_text == null)
            return;
        _text.text = _value.ToString();
        int _index = (int)_floatTextColor;
        if (_index < _floatTextColors.Length)
            _text.color = _floatTextColors[_index];
    }
}
