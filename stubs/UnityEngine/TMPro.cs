// Stands in for TextMesh Pro (TMPro): text components keep their text and colour; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        public virtual string text { get; set; }

        public float alpha
        {
            get { return color.a; }
            set { Color c = color; c.a = value; color = c; }
        }

        public Vector2 GetPreferredValues(float width, float height) { return Vector2.zero; }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
