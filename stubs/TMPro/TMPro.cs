// Stands in for TextMeshPro's base types that the vendored src/TMPro files need.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Only two of TextMeshPro's many alignment values, with the same numbers.
    /// </summary>
    public enum TextAlignmentOptions { TopLeft = 257, Center = 514 }

    public abstract class TMP_InputValidator : ScriptableObject
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }

    public abstract class TMP_Text : Graphic
    {
        public string text = "";
        public float fontSize = 36f;
        public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;

        internal override string ScreenText => text;
    }

    public class TextMeshPro : TMP_Text { }
}
