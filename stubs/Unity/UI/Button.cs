// Stand-in for Unity UI: Button.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// This stub's Button has no pointer-click or submit handling, while in Unity those are what
    /// invoke onClick.
    /// </summary>
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }
    }
}
