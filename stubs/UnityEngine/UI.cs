// Stand-in for Unity's UI package (not Unity): the slider, text and image values that the game sets.
namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        public float value;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
    }
}
