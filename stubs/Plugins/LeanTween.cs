// Stand-in for the LeanTween plug-in: a small tween engine; tweens and delayed calls advance at the end of each frame of the engine loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType { easeInOutQuad, easeInCubic, easeInOutCubic, easeOutElastic }

public class LTDescr
{
    internal GameObject target;
    internal bool hasTarget, ignoreTimeScale;
    internal float time, passed;
    internal Action<float> step;
    internal Func<float, float> ease = t => t;
    internal Action<float> onUpdate;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType type) { ease = LeanTween.Ease(type); return this; }
    public LTDescr setEaseLinear() { ease = t => t; return this; }
    public LTDescr setEaseOutQuint() { ease = t => 1f - (float)Math.Pow(1f - t, 5); return this; }
    public LTDescr setIgnoreTimeScale(bool ignore) { ignoreTimeScale = ignore; return this; }
    public LTDescr setOnUpdate(Action<float> handler) { onUpdate = handler; return this; }
    public LTDescr setOnComplete(Action handler) { onComplete = handler; return this; }
}

public static class LeanTween
{
    static readonly List<LTDescr> _tweens = new List<LTDescr>();
    /// <summary>
    /// Tweens advance once per engine-loop frame end, with no scene object of their own, unlike
    /// LeanTween, which creates one to drive its updates.
    /// </summary>
    static LeanTween() { EngineLoop.FrameEnd += Update; }

    // step gets the eased progress (0..1, may overshoot) and writes the tweened value.
    internal static LTDescr Add(GameObject target, float time, Action<float> step)
    {
        var d = new LTDescr { target = target, hasTarget = target != null, time = time, step = step };
        _tweens.Add(d);
        return d;
    }

    static void Update()
    {
        foreach (var d in _tweens.ToArray())
        {
            if (d.hasTarget && d.target == null) { _tweens.Remove(d); continue; }
            d.passed += d.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            float r = d.time <= 0f ? 1f : Math.Min(d.passed / d.time, 1f);
            try
            {
                d.step?.Invoke(d.ease(r));
                if (r < 1f) continue;
                _tweens.Remove(d);
                d.onComplete?.Invoke();
            }
            catch (Exception e) { _tweens.Remove(d); Debug.LogException(e); }
        }
    }

    /// <summary>
    /// Only these four ease types exist, where LeanTween offers many more; any value outside the
    /// first three arms gets the elastic ease-out curve, with its ends pinned to 0 and 1.
    /// </summary>
    internal static Func<float, float> Ease(LeanTweenType type) => type switch
    {
        LeanTweenType.easeInOutQuad => t => t < 0.5f ? 2f * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) / 2f,
        LeanTweenType.easeInCubic => t => t * t * t,
        LeanTweenType.easeInOutCubic => t => t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(2f - 2f * t, 3) / 2f,
        _ => t => t <= 0f ? 0f : t >= 1f ? 1f : (float)(Math.Pow(2, -10 * t) * Math.Sin((10 * t - 0.75) * 2 * Math.PI / 3) + 1),
    };

    internal static float Lerp(float a, float b, float r) => a + (b - a) * r;
    static float AngleLerp(float a, float b, float r) => a + (((b - a) % 360f + 540f) % 360f - 180f) * r;

    public static LTDescr delayedCall(float delay, Action callback) => Add(null, delay, null).setOnComplete(callback);
    public static LTDescr delayedCall(GameObject gameObject, float delay, Action callback) => Add(gameObject, delay, null).setOnComplete(callback);
    public static bool isTweening(GameObject gameObject) => _tweens.Exists(d => d.target == gameObject);

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        LTDescr d = null;
        d = Add(gameObject, time, r => d.onUpdate?.Invoke(Lerp(from, to, r)));
        return d;
    }

    public static LTDescr scaleX(GameObject gameObject, float to, float time)
    {
        // Like scaleY, rotateLocal, color, LeanScale and the size tweens, this reads its start
        // value when called, unlike LeanTween, which reads it on the tween's first update, so a
        // tween made while another runs on the same property starts from the value at creation.
        var t = gameObject.transform; float from = t.localScale.x;
        return Add(gameObject, time, r => { var s = t.localScale; s.x = Lerp(from, to, r); t.localScale = s; });
    }

    public static LTDescr scaleY(GameObject gameObject, float to, float time)
    {
        var t = gameObject.transform; float from = t.localScale.y;
        return Add(gameObject, time, r => { var s = t.localScale; s.y = Lerp(from, to, r); t.localScale = s; });
    }

    // Each angle turns the short way round, as LeanTween does.
    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
    {
        var t = gameObject.transform; var f = t.localEulerAngles;
        return Add(gameObject, time, r => t.localEulerAngles = new Vector3(AngleLerp(f.x, to.x, r), AngleLerp(f.y, to.y, r), AngleLerp(f.z, to.z, r)));
    }

    public static LTDescr color(RectTransform rectTransform, Color to, float time)
    {
        var image = rectTransform.GetComponent<Image>(); var f = image.color;
        return Add(rectTransform.gameObject, time, r => image.color = new Color(Lerp(f.r, to.r, r), Lerp(f.g, to.g, r), Lerp(f.b, to.b, r), Lerp(f.a, to.a, r)));
    }
}

// The extension forms that src calls on components and objects.
public static class LeanTweenExt
{
    // As LeanTween does, the group's alpha is read when the tween first runs, after the tweens made before it have moved it.
    public static LTDescr LeanAlpha(this CanvasGroup group, float to, float time)
    {
        float? from = null;
        return LeanTween.Add(group.gameObject, time, r => group.alpha = LeanTween.Lerp(from ??= group.alpha, to, r));
    }

    public static LTDescr LeanScale(this GameObject gameObject, Vector3 to, float time)
    {
        var t = gameObject.transform; var f = t.localScale;
        return LeanTween.Add(gameObject, time, r => t.localScale = new Vector3(LeanTween.Lerp(f.x, to.x, r), LeanTween.Lerp(f.y, to.y, r), LeanTween.Lerp(f.z, to.z, r)));
    }

    public static LTDescr LeanSizeX(this Image image, float to, float time) => Size(image, to, time, true);
    public static LTDescr LeanSizeY(this Image image, float to, float time) => Size(image, to, time, false);

    static LTDescr Size(Image image, float to, float time, bool x)
    {
        var rt = image.rectTransform; var f = rt.sizeDelta;
        return LeanTween.Add(image.gameObject, time, r => { var s = rt.sizeDelta; if (x) s.x = LeanTween.Lerp(f.x, to, r); else s.y = LeanTween.Lerp(f.y, to, r); rt.sizeDelta = s; });
    }
}
