using UnityEngine;

/// <summary>
/// Shows and hides a UI canvas group gracefully: the alpha fades over a short time while input is
/// switched at once.
/// </summary>
public static class CanvasGroupExtensions
{
    public const float _gracefulFadeTime = 0.15f;

    public static void _Activate_GracefulCanvas(this CanvasGroup _group)
    {
        if (_group.interactable && _group.blocksRaycasts) return;
        _group.interactable = true;
        _group.blocksRaycasts = true;
        _group.LeanAlpha(1f, _gracefulFadeTime);
    }

    public static void _Deactivate_GracefulCanvas(this CanvasGroup _group)
    {
        if (!_group.interactable && !_group.blocksRaycasts) return;
        _group.interactable = false;
        _group.blocksRaycasts = false;
        _group.LeanAlpha(0f, _gracefulFadeTime);
    }
}
