// Stand-in for UnityEngine.UI: the widgets' values and events; nothing is drawn. Setting text,
// value or isOn raises onValueChanged only when it changes.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text;
        public Font font;
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        /// <summary>The Image of the same object, its target graphic.</summary>
        public Image image
        {
            // Adds an Image when the object has none, unlike Unity, which gives null when the
            // target graphic is not an Image.
            get { return GetComponent<Image>() ?? gameObject.AddComponent<Image>(); }
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        string value = "";
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public OnChangeEvent onEndEdit = new OnChangeEvent();

        /// <summary>"" when empty, never null.</summary>
        public string text
        {
            get { return value; }
            set
            {
                string v = value ?? "";
                if (v == this.value)
                    return;
                this.value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }

        int index;
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();

        public int value
        {
            get { return index; }
            set
            {
                // No clamp to the options' range here. Unity's Dropdown clamps the value to 0
                // through options.Count - 1.
                if (value == index)
                    return;
                index = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        float current;
        public float minValue = 0f;
        public float maxValue = 1f;
        public SliderEvent onValueChanged = new SliderEvent();

        public float value
        {
            get { return current; }
            set
            {
                float v = Math.Max(minValue, Math.Min(maxValue, value));
                if (v == current)
                    return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        bool on;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return on; }
            set
            {
                if (value == on)
                    return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
