// Stand-in for Unity's UI package (UnityEngine.UI): the widgets hold their values and events;
// nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour
    {
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class Slider : MonoBehaviour
    {
        float current;

        public SliderEvent onValueChanged = new SliderEvent();

        /// <summary>
        /// Kept within 0..1; a change calls onValueChanged's listeners.
        /// </summary>
        public float value
        {
            get { return current; }
            set
            {
                // Clamps to a fixed 0..1, where Unity's Slider clamps to its minValue..maxValue (0
                // and 1 unless changed) and can round to whole numbers.
                float clamped = Math.Clamp(value, 0, 1);
                if (clamped == current)
                    return;
                current = clamped;
                onValueChanged.Invoke(current);
            }
        }

        public class SliderEvent
        {
            List<Action<float>> listeners = new List<Action<float>>();

            public void AddListener(Action<float> call)
            {
                listeners.Add(call);
            }

            internal void Invoke(float value)
            {
                foreach (Action<float> listener in listeners.ToArray())
                    listener(value);
            }
        }
    }
}
