// Stand-in for the Unity engine: UnityEngine.UI.Slider, as far as the game uses it: the range and
// the value kept within it, with its change event. Nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        float min;
        float max = 1f;
        float current;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public bool wholeNumbers { get; set; }

        public float minValue { get { return min; } set { min = value; Set(current); } }
        public float maxValue { get { return max; } set { max = value; Set(current); } }

        /// <summary>The value, kept within minValue..maxValue (rounded when wholeNumbers); a new
        /// value raises onValueChanged.</summary>
        public float value { get { return current; } set { Set(value); } }

        /// <summary>The value as a fraction of the range.</summary>
        public float normalizedValue
        {
            get { return Mathf.Approximately(min, max) ? 0f : (current - min) / (max - min); }
            set { Set(min + (max - min) * Mathf.Clamp01(value)); }
        }

        public void SetValueWithoutNotify(float v) { Set(v, false); }

        void Set(float v, bool notify = true)
        {
            float lo = Mathf.Min(min, max), hi = Mathf.Max(min, max);
            v = Mathf.Clamp(v, lo, hi);
            if (wholeNumbers) v = Mathf.Round(v);
            if (v == current) return;
            current = v;
            if (notify) onValueChanged.Invoke(current);
        }
    }
}
