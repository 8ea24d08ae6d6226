// Stands in for UnityEngine.UI: Graphic, Text, Image, RawImage, Selectable, Button, Slider, ScrollRect, layout groups.
using System.Text.RegularExpressions;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class TextGenerationSettings
    {
        public int fontSize;
    }

    public class TextGenerator
    {
        // No font rendering: a character is taken as half the font size wide (markup tags take no room).
        public float GetPreferredWidth(string str, TextGenerationSettings settings)
            => Regex.Replace(str ?? "", "<[^>]*>", "").Length * settings.fontSize * 0.5f;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
        private TextGenerator layoutGenerator;

        internal override string ScreenText => text;
        public TextGenerator cachedTextGeneratorForLayout => layoutGenerator ??= new TextGenerator();
        /// <summary>
        /// Always 1 here; in Unity it follows the canvas scale factor.
        /// </summary>
        public float pixelsPerUnit => 1f;
        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
            => new TextGenerationSettings { fontSize = fontSize };
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        private float fill = 1f;

        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;

        public Image image { get => (targetGraphic ?? GetComponent<Graphic>()) as Image; set => targetGraphic = value; }

        public virtual bool IsInteractable()
        {
            // Every CanvasGroup up to the root is checked; Unity stops climbing at a group that
            // ignores parent groups.
            for (Transform t = transform; t != null; t = t.parent)
                foreach (var group in t.GetComponents<CanvasGroup>())
                    if (!group.interactable) return false;
            return interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (gameObject.activeInHierarchy && IsInteractable()) onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        public float minValue = 0f;
        public float maxValue = 1f;
        private float current;

        /// <summary>
        /// This only clamps; unlike Unity's Slider, no onValueChanged event is raised.
        /// </summary>
        public float value { get => current; set => current = Mathf.Clamp(value, minValue, maxValue); }
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public Vector2 velocity;
        public Vector2 normalizedPosition = new Vector2(0f, 1f);
    }

    public abstract class LayoutGroup : MonoBehaviour { }

    public class GridLayoutGroup : LayoutGroup { }
}
