// Stand-in for the Unity engine: the UI widgets (UnityEngine.UI) and events (UnityEngine.Events).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        /// <summary>Runs the listeners in the order they were added.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToList())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        private Color colorValue = Color.white;

        public Color color { get { return colorValue; } set { colorValue = value; } }
    }

    public class Text : Graphic
    {
        /// <summary>
        /// Unity measures preferredHeight from the font, size and wrapping, but this stub counts
        /// newlines only: "a\nb" gives 32, and a long line that would wrap still gives 16.
        /// </summary>
        private const float LineHeight = 16f;
        private string textValue = "";

        public string text { get { return textValue; } set { textValue = value ?? ""; } }

        /// <summary>An estimate: one line height per line of text.</summary>
        public float preferredHeight { get { return text.Split('\n').Length * LineHeight; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        private Graphic target;

        public ColorBlock colors = new ColorBlock
        {
            normalColor = Color.white,
            highlightedColor = Color.white,
            pressedColor = new Color(0.78f, 0.78f, 0.78f),
            colorMultiplier = 1f,
            fadeDuration = 0.1f
        };

        /// <summary>The graphic tinted by the colours; the object's own graphic unless set.</summary>
        public Graphic targetGraphic
        {
            get { return target != null ? target : GetComponent<Graphic>(); }
            set { target = value; }
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private readonly ButtonClickedEvent clicked = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return clicked; } }
    }

    public class InputField : Selectable
    {
        private string textValue = "";

        public string text { get { return textValue; } set { textValue = value ?? ""; } }
    }

    public class LayoutElement : MonoBehaviour
    {
        public float preferredHeight = -1f;
    }
}
