// Stand-in for TextMesh Pro's text components (headless, for running the game's scripts off-engine).
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft,
        BottomLeft,
        BottomRight
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        public string text = "";
        public float fontSize = 36f;
        public TextAlignmentOptions alignment;

        // TMP's format: "{i}" is the value, "{i:n}" the value with n decimal places.
        public void SetText(string format, float arg0, float arg1 = 0f, float arg2 = 0f)
        {
            float[] args = { arg0, arg1, arg2 };
            text = Regex.Replace(format, @"\{([0-2])(?::(\d+))?\}", m =>
            {
                float v = args[m.Groups[1].Value[0] - '0'];
                return v.ToString(m.Groups[2].Success ? "F" + m.Groups[2].Value : "0.##", CultureInfo.InvariantCulture);
            });
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMeshPro : TMP_Text
    {
        public Renderer renderer => GetComponent<Renderer>();
    }
}
