// Stand-in for UnityEngine.UI: an image showing a sprite; keeps sprite, override sprite and fill amount.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private Sprite m_Sprite;
        private Sprite m_OverrideSprite;
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (ReferenceEquals(m_Sprite, value)) return;
                m_Sprite = value;
                SetVerticesDirty();
                SetMaterialDirty();
            }
        }

        // Reads back the sprite on show: the override when set, else the sprite.
        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; }
            set
            {
                if (ReferenceEquals(m_OverrideSprite, value)) return;
                m_OverrideSprite = value;
                SetVerticesDirty();
                SetMaterialDirty();
            }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set
            {
                float v = value < 0 ? 0 : value > 1 ? 1 : value;
                if (m_FillAmount == v) return;
                m_FillAmount = v;
                SetVerticesDirty();
            }
        }
    }
}
