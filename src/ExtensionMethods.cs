using UnityEngine;

/// <summary>Small value and transform helpers used across the player scripts.</summary>
public static class ExtensionMethods
{
    public static float RoundToDecimal(this float _value, int _decimals) => (float)System.Math.Round(_value, _decimals);

    public static bool IsGreaterThanZero(this float _value) => _value > 0f;

    // an int flag from an animation event: anything above zero means true.
    public static bool ValidateInt(this int _value) => _value > 0;

    public static void DestroyChildrens(this Transform _transform)
    {
        for (int i = _transform.childCount - 1; i >= 0; i--)
            Object.Destroy(_transform.GetChild(i).gameObject);
    }

    public static void ResetLocal(this Transform _transform)
    {
        _transform.localPosition = Vector3.zero;
        _transform.localRotation = Quaternion.identity;
        _transform.localScale = Vector3.one;
    }
}
