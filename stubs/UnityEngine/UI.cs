// Stand-in for Unity's UI (not Unity): Text and Image only hold their values.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }
}
