// Stand-in for the engine (UnityEngine): UI layout objects (RectTransform, Canvas, CanvasGroup, Sprite) and UnityEngine.UI controls.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
    }
    [RequireComponent(typeof(RectTransform))] public class Canvas : Behaviour { public bool overrideSorting { get; set; } }
    public class CanvasGroup : Behaviour
    {
        float _alpha = 1f;
        public float alpha { get => _alpha; set => _alpha = Mathf.Clamp01(value); }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
    public class CanvasRenderer : Component
    {
        float _alpha = 1f;
        public void SetAlpha(float alpha) => _alpha = alpha;
        public float GetAlpha() => _alpha;
    }
    public class Sprite : Object { }

    public struct UILineInfo { }
    // Line breaks only: a line per '\n' of the text it was made for.
    public class TextGenerator
    {
        public readonly List<UILineInfo> lines = new List<UILineInfo>();
        public int lineCount => lines.Count;
        internal TextGenerator(string text) { if (!string.IsNullOrEmpty(text)) for (int i = 0, n = text.Split('\n').Length; i < n; i++) lines.Add(default); }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))] public abstract class Graphic : UIBehaviour
    {
        CanvasRenderer _canvasRenderer;
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public RectTransform rectTransform => transform as RectTransform;
        public CanvasRenderer canvasRenderer => _canvasRenderer ?? (_canvasRenderer = GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>());
        // Fades the renderer's alpha over the loop's frames, as the engine's tween does; a new fade replaces a running one.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => StartCoroutine(Fade(++_fadeId, canvasRenderer.GetAlpha(), alpha, duration, ignoreTimeScale));
        int _fadeId;
        IEnumerator Fade(int id, float from, float to, float duration, bool unscaled)
        {
            for (float t = 0f; t < duration && id == _fadeId; t += unscaled ? Time.unscaledDeltaTime : Time.deltaTime)
            {
                canvasRenderer.SetAlpha(Mathf.Lerp(from, to, t / duration));
                yield return null;
            }
            if (id == _fadeId) canvasRenderer.SetAlpha(to);
        }
    }
    public abstract class MaskableGraphic : Graphic { }
    public class Image : MaskableGraphic
    {
        float _fillAmount = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
        public bool preserveAspect { get; set; }
    }
    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        /// <summary>
        /// Each read builds a fresh generator from the current text, so lineCount follows the text
        /// at once; Unity's cached generator keeps the lines of its last layout pass and wraps long
        /// lines to the width.
        /// </summary>
        public TextGenerator cachedTextGenerator => new TextGenerator(text);
    }

    [RequireComponent(typeof(RectTransform))] public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }
    public class Button : Selectable
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();
    }
    public class Toggle : Selectable
    {
        bool _isOn;
        public UnityEvent<bool> onValueChanged { get; set; } = new UnityEvent<bool>();
        public bool isOn { get => _isOn; set { if (_isOn == value) return; _isOn = value; onValueChanged.Invoke(value); } }
        public void SetIsOnWithoutNotify(bool value) => _isOn = value;
    }
    // Holds the value as given (no range: the scene's min/max are not read by the scripts).
    public class Slider : Selectable
    {
        float _value;
        public UnityEvent<float> onValueChanged { get; set; } = new UnityEvent<float>();
        public float value { get => _value; set { if (_value == value) return; _value = value; onValueChanged.Invoke(value); } }
    }
    [RequireComponent(typeof(RectTransform))] public class ScrollRect : UIBehaviour
    {
        /// <summary>
        /// A stored number only: setting it moves no content, while Unity's ScrollRect works it out
        /// from the content and viewport and scrolls the content when it is set.
        /// </summary>
        public float verticalNormalizedPosition { get; set; }
    }
    public class InputField : Selectable
    {
        string _text = "";
        public UnityEvent<string> onValueChanged { get; set; } = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit { get; set; } = new UnityEvent<string>();
        public Text textComponent { get; set; }
        /// <summary>
        /// Focus here only means being the selected object; in Unity a field reports focus once it
        /// has been activated and accepts input.
        /// </summary>
        public bool isFocused => EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject;
        public string text
        {
            get => _text;
            set
            {
                value = value ?? "";
                if (_text == value) return;
                _text = value;
                if (textComponent != null) textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }
    }
    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text { get; set; }
            public OptionData(string text) { this.text = text; }
        }
        int _value;
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public UnityEvent<int> onValueChanged { get; set; } = new UnityEvent<int>();
        // An option past the list takes the last one, as the engine's dropdown clamps it.
        public int value { get => _value; set { if (options.Count > 0) value = Mathf.Clamp(value, 0, options.Count - 1); if (_value == value) return; _value = value; onValueChanged.Invoke(value); } }
        public void AddOptions(List<string> labels) { foreach (var l in labels) options.Add(new OptionData(l)); }
        public void ClearOptions() => options.Clear();
    }
}
