// Stand-in for Unity's UI (UnityEngine.UI.Text and Slider): values only, nothing is drawn.
using System;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Slider : Behaviour
    {
        float current;
        public float maxValue = 1;

        /// <summary>Stays between 0 and maxValue.</summary>
        public float value
        {
            get => current;
            set => current = Math.Max(0, Math.Min(value, maxValue));
        }
    }
}
