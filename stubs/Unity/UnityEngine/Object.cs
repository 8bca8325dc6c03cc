// Stand-in for Unity (UnityEngine core): the base of every engine object; a destroyed one compares equal to null.
using System;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName = "";

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return objectName;
        }

        internal virtual void SetName(string value)
        {
            objectName = value;
        }

        public static implicit operator bool(Object exists)
        {
            return !(exists is null) && !exists.destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            if (x is null)
            {
                return y is null || y.destroyed;
            }
            if (y is null)
            {
                return x.destroyed;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            return other is null ? destroyed : ReferenceEquals(this, other);
        }

        /// <summary>
        /// Hashes by the runtime's default object hash; Unity's Object hashes by its instance ID,
        /// which this stub does not keep.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static void Destroy(Object obj)
        {
            if (obj)
            {
                Engine.destroyQueue.Add(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            Transform root = go.transform;
            while (root.parent != null)
            {
                root = root.parent;
            }
            Engine.MoveToDontDestroy(root.gameObject);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)Engine.FindLoaded(typeof(T));
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Cloner.Instantiate(original, parent);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent);
        }

        internal Object ShallowCopy()
        {
            Object copy = (Object)MemberwiseClone();
            copy.destroyed = false;
            return copy;
        }
    }
}
