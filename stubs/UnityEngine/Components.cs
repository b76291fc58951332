// Stand-in for the Unity engine: the built-in components the scripts use. They hold their values and
// draw nothing; there is no art, so a Sprite is a blank placeholder.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Color backgroundColor;
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
        public int sortingOrder;
    }

    /// <summary>
    /// Plays nothing: it records the last trigger so that the example can show it
    /// </summary>
    public class Animator : Behaviour
    {
        public string LastTrigger { get; private set; }

        public void SetTrigger(string name)
        {
            LastTrigger = name;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
        public float fillAmount = 1f;
    }

    public class Slider : Behaviour
    {
        public float minValue;
        public float maxValue = 1f;
        private float _value;

        /// <summary>
        /// Kept within minValue..maxValue
        /// </summary>
        public float value
        {
            get => _value;
            set => _value = System.Math.Clamp(value, minValue, maxValue);
        }
    }
}
