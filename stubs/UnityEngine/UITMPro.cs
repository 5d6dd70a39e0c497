// Stand-in for TextMeshPro (TMPro): text components holding their text and colours.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_ColorGradient : ScriptableObject { }
    public abstract class TMP_Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public TMP_ColorGradient colorGradientPreset { get; set; }
        public float alpha { get => color.a; set { var c = color; c.a = value; color = c; } }
    }
    public class TextMeshPro : TMP_Text { }
    public class TextMeshProUGUI : TMP_Text { }
}
