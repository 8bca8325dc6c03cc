// Stand-in for Unity UI: ScrollRect. The normalized positions are kept in 0..1 and move the content
// over the part of it wider or taller than the scroll rect's own rect.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        RectTransform m_Content;
        float m_Horizontal;
        float m_Vertical;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public float horizontalNormalizedPosition
        {
            get { return m_Horizontal; }
            set
            {
                m_Horizontal = Mathf.Clamp01(value);
                MoveContent();
            }
        }

        public float verticalNormalizedPosition
        {
            get { return m_Vertical; }
            set
            {
                m_Vertical = Mathf.Clamp01(value);
                MoveContent();
            }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(m_Horizontal, m_Vertical); }
            set
            {
                m_Horizontal = Mathf.Clamp01(value.x);
                m_Vertical = Mathf.Clamp01(value.y);
                MoveContent();
            }
        }

        void MoveContent()
        {
            RectTransform view = transform as RectTransform;
            if (m_Content == null || view == null)
            {
                return;
            }
            float width = m_Content.sizeDelta.x - view.sizeDelta.x;
            float height = m_Content.sizeDelta.y - view.sizeDelta.y;
            Vector2 position = m_Content.anchoredPosition;
            m_Content.anchoredPosition = new Vector2(
                width > 0 ? -m_Horizontal * width : position.x,
                height > 0 ? (1 - m_Vertical) * height : position.y);
        }
    }
}
