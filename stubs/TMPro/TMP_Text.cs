// Stand-in for TextMesh Pro: TMP_Text keeps its text; its preferred width is estimated from the visible characters.
using System.Text.RegularExpressions;

namespace TMPro
{
    public abstract class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        // TMP's default point size, and the average glyph advance as a share of it.
        const float FontSize = 36f;
        const float AverageAdvance = 0.5f;
        static readonly Regex Tags = new Regex("<[^<>]*>");

        protected string m_text = string.Empty;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? string.Empty; }
        }

        public void SetText(string text)
        {
            this.text = text;
        }

        public virtual float preferredWidth
        {
            get { return Tags.Replace(m_text, string.Empty).Length * FontSize * AverageAdvance; }
        }
    }
}
