// Stand-in for the engine's UI module (UnityEngine.UI) and its event system
// (UnityEngine.EventSystems): the members the game's scripts call. Changes print one line.
using System;

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        bool clickable = true;

        public bool interactable
        {
            get => clickable;
            set
            {
                if (clickable == value) return;
                clickable = value;
                Engine.Show(gameObject, value ? "clickable" : "not clickable");
            }
        }
    }

    public class Image : Behaviour { }

    /// <summary>The value stays between 0 and maxValue, as the slider's handle does.</summary>
    public class Slider : Behaviour
    {
        float current;
        float max = 1;

        public float value
        {
            get => current;
            set
            {
                float clamped = Math.Clamp(value, 0, max);
                if (clamped == current) return;
                current = clamped;
                Engine.Show(gameObject, "slider at " + current);
            }
        }

        public float maxValue
        {
            get => max;
            set
            {
                max = value;
                this.value = current;
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
