// Stand-in for Unity (UnityEngine core): the position tree. World position = parent's world position + local
// position; scale and rotation do not move children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        internal Vector3 localEuler;
        internal Vector3 scale = new Vector3(1, 1, 1);

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.position + localPos; }
            set { localPos = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Vector3 localScale
        {
            get { return scale; }
            set { scale = value; }
        }

        internal Vector3 lossyScale
        {
            get
            {
                Vector3 p = parentTransform == null ? new Vector3(1, 1, 1) : parentTransform.lossyScale;
                return new Vector3(p.x * scale.x, p.y * scale.y, p.z * scale.z);
            }
        }

        public Vector3 localEulerAngles
        {
            get { return Normalized(localEuler); }
            set { localEuler = value; }
        }

        public Vector3 eulerAngles
        {
            get { return Normalized(WorldEuler()); }
            set { localEuler = parentTransform == null ? value : value - parentTransform.WorldEuler(); }
        }

        public Quaternion rotation
        {
            get { Vector3 e = eulerAngles; return Quaternion.Euler(e.x, e.y, e.z); }
            set { eulerAngles = value.ToEuler(); }
        }

        private Vector3 WorldEuler()
        {
            // Rotations are combined by adding Euler angles axis by axis, while Unity composes
            // parent and child rotations as quaternions, which matches only for rotations about
            // one axis.
            return parentTransform == null ? localEuler : parentTransform.WorldEuler() + localEuler;
        }

        private static Vector3 Normalized(Vector3 e)
        {
            return new Vector3(Angle(e.x), Angle(e.y), Angle(e.z));
        }

        private static float Angle(float a)
        {
            a %= 360f;
            return a < 0 ? a + 360f : a;
        }

        public void Rotate(Vector3 eulers)
        {
            localEuler = localEuler + eulers;
        }

        public void Translate(float x, float y, float z)
        {
            localPos = localPos + new Vector3(x, y, z);
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            // Only this transform's world position is added, while Unity also applies its rotation
            // and scale.
            return this.position + position;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                current = current.children.Find(c => c.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        public void SetParent(Transform p)
        {
            Reparent(p, true);
        }

        internal void Reparent(Transform p, bool keepWorld)
        {
            if (ReferenceEquals(p, parentTransform))
            {
                return;
            }
            Vector3 world = position;
            bool wasActive = owner.activeInHierarchy;
            Siblings().Remove(this);
            parentTransform = p;
            if (p != null)
            {
                Engine.SetScene(owner, p.owner.scene);
            }
            Siblings().Add(this);
            if (keepWorld)
            {
                position = world;
            }
            if (!owner.isAsset && wasActive != owner.activeInHierarchy)
            {
                if (wasActive)
                {
                    Engine.SleepTree(owner);
                }
                else
                {
                    Engine.WakeTree(owner);
                }
            }
        }

        internal List<Transform> Siblings()
        {
            if (parentTransform != null)
            {
                return parentTransform.children;
            }
            return owner.scene != null ? owner.scene.roots : new List<Transform>();
        }

        public int GetSiblingIndex()
        {
            return Siblings().IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> list = Siblings();
            list.Remove(this);
            list.Insert(System.Math.Clamp(index, 0, list.Count), this);
        }

        public void SetAsLastSibling()
        {
            List<Transform> list = Siblings();
            list.Remove(this);
            list.Add(this);
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(children).GetEnumerator();
        }
    }

    public sealed class RectTransform : Transform
    {
        internal RectTransform()
        {
        }

        public Vector2 anchoredPosition
        {
            // This is just the local x and y, while Unity measures anchoredPosition from the
            // anchors' reference point.
            get { return new Vector2(localPos.x, localPos.y); }
            set { localPos = new Vector3(value.x, value.y, localPos.z); }
        }

        public Vector2 sizeDelta { get; set; }
    }

    public sealed class RectTransformUtility
    {
        private RectTransformUtility()
        {
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera is ignored and the result is the plain offset from the rect's world
            // position, with true always returned, while Unity projects the point through the
            // camera onto the rect's plane.
            Vector3 p = rect.position;
            localPoint = new Vector2(screenPoint.x - p.x, screenPoint.y - p.y);
            return true;
        }
    }
}
