// Stand-in for Unity UI: Selectable, the base of Button and Toggle, and its Navigation.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct Navigation
    {
        public Selectable selectOnDown { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        bool m_Interactable = true;
        Navigation m_Navigation;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public Navigation navigation
        {
            get { return m_Navigation; }
            set { m_Navigation = value; }
        }

        public void Select()
        {
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }
}
