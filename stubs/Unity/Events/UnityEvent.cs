// Stand-in for Unity (UnityEngine.Events): an event whose calls are the persistent ones a scene file would bind
// (none unless something adds to persistentCalls).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        internal readonly List<Action> persistentCalls = new List<Action>();

        public int GetPersistentEventCount()
        {
            return persistentCalls.Count;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        /// <summary>
        /// Only persistent calls run; there is no AddListener here, unlike Unity.
        /// </summary>
        public void Invoke()
        {
            foreach (Action call in persistentCalls.ToArray())
            {
                call();
            }
        }
    }
}
