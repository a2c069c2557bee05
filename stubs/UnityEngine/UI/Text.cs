// Stand-in for UnityEngine.UI: a text label; keeps its text and estimates its preferred size from the characters.
using System;
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private string m_Text = "";
        private int m_FontSize = 14;
        private float m_LineSpacing = 1f;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? "";
                if (m_Text == v) return;
                m_Text = v;
                SetVerticesDirty();
            }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { if (m_FontSize != value) { m_FontSize = value; SetVerticesDirty(); } }
        }

        public float lineSpacing
        {
            get { return m_LineSpacing; }
            set { if (m_LineSpacing != value) { m_LineSpacing = value; SetVerticesDirty(); } }
        }

        public int resizeTextMaxSize { get; set; } = 40;

        // Plain font metrics: a glyph is half the font size wide, a line is fontSize * lineSpacing high.
        public virtual float preferredWidth
        {
            get
            {
                float width = 0;
                foreach (string line in m_Text.Split('\n')) width = Math.Max(width, line.Length * m_FontSize * 0.5f);
                return width;
            }
        }

        public virtual float preferredHeight
        {
            get
            {
                RectTransform rt = rectTransform;
                float wrap = rt != null ? rt.rect.width : 0;
                int lines = 0;
                foreach (string line in m_Text.Split('\n'))
                {
                    float w = line.Length * m_FontSize * 0.5f;
                    // Wrapping is estimated by width rather than by words: a 30-character line at
                    // fontSize 20 is 300 wide, so a 120-wide rect counts ceil(2.5) = 3 lines.
                    lines += wrap > 0 && w > wrap ? (int)Math.Ceiling(w / wrap) : 1;
                }
                return lines * m_FontSize * m_LineSpacing;
            }
        }
    }
}
