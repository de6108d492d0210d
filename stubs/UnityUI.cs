// Stand-in for Unity's UI (UnityEngine.UI) and its events (UnityEngine.Events): not Unity's
// code; the members the game calls. Nothing is drawn: the start program lists the active texts
// and buttons, and a press fires the button's onClick.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent
    {
        public Action listeners;
        public void AddListener(Action call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }

    [Serializable]
    public class UnityEvent<T>
    {
        public Action<T> listeners;
        public void AddListener(Action<T> call) => listeners += call;
        public void Invoke(T value) => listeners?.Invoke(value);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour, IRectLayout
    {
        public Color color = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
        // No font to measure: each character is taken as half the font size wide.
        public float preferredWidth => (text ?? "").Length * fontSize * 0.5f;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, disabledColor;
    }

    public class Selectable : Behaviour, IRectLayout
    {
        public bool interactable = true;
        /// <summary>
        /// All four colours start white in this stub, unlike Unity's default colour block, which
        /// tints highlighted, pressed and disabled states.
        /// </summary>
        public ColorBlock colors = new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.white, disabledColor = Color.white };
        public Image image;
        /// <summary>
        /// Only the interactable field is read here; Unity's IsInteractable also returns false when
        /// an enclosing CanvasGroup blocks interaction.
        /// </summary>
        public bool IsInteractable() => interactable;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Selectable
    {
        public float minValue;
        public float maxValue = 1f;
        [SerializeField] float m_Value;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Toggle : Selectable
    {
        [SerializeField] bool m_IsOn;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class GraphicRaycaster : Behaviour { }
}
