using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts the number shown by the Text on this object toward a target value, so stat counters
/// roll instead of jumping; _value is the number currently shown.
/// </summary>
public class MenuLerpText : MonoBehaviour
{
    public float _value;
    public int _targetValue;
    [SerializeField] public float _lerpSpeed = 8f;
    public Text _text;

    public void Handle_StatsDataInit(int _setValue)
    {
        _targetValue = _setValue;
    }

    public void Update()
    {
        if (_text == null)
            _text = GetComponent<Text>();

        _value = Mathf.Lerp(_value, _targetValue, _lerpSpeed * Time.deltaTime);
        if (Mathf.Abs(_targetValue - _value) < 0.5f)
            _value = _targetValue;

        string _shown = Mathf.RoundToInt(_value).ToString();
        if (_text != null && _text.text != _shown)
            _text.text = _shown;
    }
}
