using UnityEngine;

/// <summary>
/// Colour of a floating number; the value is the index into FloatingValue._floatGradients.
/// </summary>
public enum FloatTextColor { White, Red, Gray, Green, Block }

public partial class FloatingValue
{
    /// <summary>
    /// Kind of value shown, choosing its display style.
    /// </summary>
    public enum Type { Damage, Critical, Heal, EXP }

    private FloatTextColor _gradientIndex;
    private float _scale = 1f;
    private float _sineAngle;

    /// <summary>
    /// Colour preset of the text, taken from _floatGradients when set.
    /// </summary>
    public FloatTextColor gradientIndex
    {
        get => _gradientIndex;
        set
        {
            _gradientIndex = value;
            if (_textMesh != null && _floatGradients != null && (int)value < _floatGradients.Length)
                _textMesh.colorGradientPreset = _floatGradients[(int)value];
        }
    }

    /// <summary>
    /// Uniform size of the number container.
    /// </summary>
    public float scale
    {
        get => _scale;
        set
        {
            _scale = value;
            if (_setNumberContainer != null)
                _setNumberContainer.localScale = new Vector3(value, value, value);
        }
    }

    /// <summary>
    /// Sways the number container on a small circle around its origin; _dirNum 1 turns the other way.
    /// </summary>
    public void RotateTextAround()
    {
        _currentSineRotationSpeed = Mathf.Lerp(_currentSineRotationSpeed, _sineRotationSpeed, Time.deltaTime * 4f);
        _sineAngle += (_dirNum == 1 ? -1f : 1f) * _currentSineRotationSpeed * Time.deltaTime;
        if (_setNumberContainer != null)
            _setNumberContainer.localPosition = new Vector3(Mathf.Cos(_sineAngle) * _sineRotationRadius, _sineOriginRadius + Mathf.Sin(_sineAngle) * _sineRotationRadius, 0f);
    }
}
