// Stand-in for Unity UI (EventSystems): the event system that keeps the selected object.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;
        GameObject m_Selected;

        public static EventSystem current
        {
            get
            {
                if (s_Current == null)
                {
                    s_Current = new GameObject("EventSystem").AddComponent<EventSystem>();
                }
                return s_Current;
            }
            set { s_Current = value; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_Selected; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            m_Selected = selected;
        }

        // No UI raycasts here: the pointer is never over a UI object.
        public bool IsPointerOverGameObject()
        {
            return false;
        }

        void OnEnable()
        {
            if (s_Current == null)
            {
                s_Current = this;
            }
        }
    }
}
