// Stand-in for Unity UI: Toggle and ToggleGroup (a toggle belongs to the nearest ToggleGroup among its parents).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        bool m_IsOn;

        /// <summary>
        /// No onValueChanged event exists or is raised here, whereas Unity's Toggle invokes one
        /// when isOn changes.
        /// </summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                m_IsOn = value;
                ToggleGroup group = Group();
                if (group == null)
                {
                    return;
                }
                if (value)
                {
                    group.TurnOffAllBut(this);
                }
                else if (!group.allowSwitchOff && !group.AnyOn())
                {
                    m_IsOn = true;
                }
            }
        }

        /// <summary>
        /// Unity's Toggle has a group property that is set explicitly, and the group keeps a list
        /// of its registered toggles, whereas this stub takes the nearest ToggleGroup among the
        /// parents.
        /// </summary>
        internal ToggleGroup Group()
        {
            for (Transform parent = transform.parent; parent != null; parent = parent.parent)
            {
                ToggleGroup group = parent.GetComponent<ToggleGroup>();
                if (group != null)
                {
                    return group;
                }
            }
            return null;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        bool m_AllowSwitchOff;

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        internal void TurnOffAllBut(Toggle on)
        {
            foreach (Toggle toggle in GetComponentsInChildren<Toggle>())
            {
                if (toggle != on && toggle.isOn && toggle.Group() == this)
                {
                    toggle.isOn = false;
                }
            }
        }

        internal bool AnyOn()
        {
            foreach (Toggle toggle in GetComponentsInChildren<Toggle>())
            {
                if (toggle.isOn && toggle.Group() == this)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
