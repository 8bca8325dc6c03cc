// Stand-in for Unity UI: ScrollRect. The normalized positions are read from where the content is and, set, move it
// (kept in 0..1) over the part of it wider or taller than the scroll rect's own rect.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        RectTransform m_Content;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public float horizontalNormalizedPosition
        {
            get { return normalizedPosition.x; }
            set { normalizedPosition = new Vector2(value, normalizedPosition.y); }
        }

        public float verticalNormalizedPosition
        {
            get { return normalizedPosition.y; }
            set { normalizedPosition = new Vector2(normalizedPosition.x, value); }
        }

        public Vector2 normalizedPosition
        {
            get
            {
                Vector2 scrollable = Scrollable();
                Vector2 position = m_Content != null ? m_Content.anchoredPosition : new Vector2();
                return new Vector2(scrollable.x > 0 ? -position.x / scrollable.x : 0, scrollable.y > 0 ? 1 - position.y / scrollable.y : 0);
            }
            set
            {
                Vector2 scrollable = Scrollable();
                if (m_Content == null)
                {
                    return;
                }
                Vector2 position = m_Content.anchoredPosition;
                m_Content.anchoredPosition = new Vector2(
                    scrollable.x > 0 ? -Mathf.Clamp01(value.x) * scrollable.x : position.x,
                    scrollable.y > 0 ? (1 - Mathf.Clamp01(value.y)) * scrollable.y : position.y);
            }
        }

        Vector2 Scrollable()
        {
            RectTransform view = transform as RectTransform;
            // Sizes come from sizeDelta, which equals a rect's size only when its anchors meet,
            // whereas Unity measures the content's actual bounds against its viewport rect, or
            // against its own rect when no viewport is set.
            return m_Content == null || view == null ? new Vector2() : m_Content.sizeDelta - view.sizeDelta;
        }
    }
}
