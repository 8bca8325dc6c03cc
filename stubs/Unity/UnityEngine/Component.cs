// Stand-in for Unity (UnityEngine core): Component and Behaviour, the parts attached to a GameObject.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.rectTransform; }
        }

        internal override string GetName()
        {
            return owner.name;
        }

        internal override void SetName(string value)
        {
            owner.name = value;
        }

        /// <summary>
        /// This only compares strings, whereas Unity also reports an error for a tag that is not
        /// defined in the project.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return owner.tag == tag;
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return owner.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return owner.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return owner.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (value == isEnabled)
                {
                    return;
                }
                isEnabled = value;
                if (this is MonoBehaviour mb && mb.awoken && owner.activeInHierarchy)
                {
                    Engine.EnableChanged(mb, value);
                }
            }
        }
    }
}
