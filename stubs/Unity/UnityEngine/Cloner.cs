// Stand-in for Unity (UnityEngine core): Instantiate - a deep copy of a hierarchy whose inner references point into
// the copy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                return original.ShallowCopy();
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> oldCapture = Engine.capture;
            List<Component> made = oldCapture ?? new List<Component>();
            Engine.capture = made;
            try
            {
                GameObject copy = Copy(source, map);
                copy.name = source.name + "(Clone)";
                copy.rectTransform.Reparent(parent, false);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Behaviour behaviour)
                    {
                        ((Behaviour)pair.Value).isEnabled = behaviour.isEnabled;
                    }
                    if (pair.Key is Component && !(pair.Key is Transform))
                    {
                        Serialized.CopyFields(pair.Key, pair.Value, map, 0);
                    }
                }
            }
            finally
            {
                Engine.capture = oldCapture;
            }
            // When a scene or prefab build or another Instantiate is already capturing, the copy's
            // Awake and OnEnable are not sent here but left to that outer step; Unity sends them
            // before Instantiate returns.
            if (oldCapture == null)
            {
                Engine.WakeNew(made);
            }
            return map[original];
        }

        private static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.active = source.active;
            copy.tag = source.tag;
            copy.layer = source.layer;
            RectTransform from = source.rectTransform;
            RectTransform to = copy.rectTransform;
            to.localPos = from.localPos;
            to.localEuler = from.localEuler;
            to.scale = from.scale;
            to.sizeDelta = from.sizeDelta;
            map[source] = copy;
            map[from] = to;
            foreach (Component c in source.components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    Component made = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.Attach(made);
                    Engine.Added(made);
                    map[c] = made;
                }
            }
            foreach (Transform child in source.rectTransform.children)
            {
                Copy(child.gameObject, map).rectTransform.Reparent(to, false);
            }
            return copy;
        }
    }
}
