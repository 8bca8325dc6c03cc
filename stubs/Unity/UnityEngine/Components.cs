// Stand-in for Unity (UnityEngine core): the engine components the game uses, keeping their values; 2D boxes for
// clicks and triggers.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.all)
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && camera.isEnabled && go.activeInHierarchy)
                    {
                        return camera;
                    }
                }
                // No camera in the loaded scenes: the game reads Camera.main without a check, so make one.
                return new GameObject("Main Camera").AddComponent<Camera>();
            }
        }

        /// <summary>
        /// Returns the point unchanged, so screen, viewport and world coordinates are the same
        /// here; Unity projects them through the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return position;
        }
    }

    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }

        public Camera worldCamera { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        public Bounds bounds
        {
            get { return new Bounds(Center(), Size()); }
        }

        internal Vector3 Center()
        {
            return transform.position + new Vector3(offset.x, offset.y, 0);
        }

        internal Vector3 Size()
        {
            // Colliders other than boxes get a zero size here; Unity sizes every collider shape by
            // its own geometry.
            Vector2 size = this is BoxCollider2D box ? box.size : new Vector2(0, 0);
            Vector3 scale = transform.lossyScale;
            return new Vector3(System.Math.Abs(size.x * scale.x), System.Math.Abs(size.y * scale.y), 0);
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);

        internal bool Contains(float x, float y)
        {
            Vector3 c = Center();
            Vector3 s = Size();
            return System.Math.Abs(x - c.x) <= s.x / 2 && System.Math.Abs(y - c.y) <= s.y / 2;
        }

        internal bool Overlaps(BoxCollider2D other)
        {
            Vector3 c = Center();
            Vector3 s = Size();
            Vector3 oc = other.Center();
            Vector3 os = other.Size();
            return System.Math.Abs(c.x - oc.x) < (s.x + os.x) / 2 && System.Math.Abs(c.y - oc.y) < (s.y + os.y) / 2;
        }
    }

    public class Renderer : Component
    {
        public Material material { get; set; }

        public string sortingLayerName { get; set; } = "Default";

        public int sortingOrder { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;

        public SpriteMaskInteraction maskInteraction { get; set; }
    }

    public class Animator : Behaviour
    {
        internal readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        internal readonly HashSet<string> triggers = new HashSet<string>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public void SetTrigger(string name)
        {
            // The trigger stays set for good here; Unity clears it once a transition uses it.
            triggers.Add(name);
        }
    }

    public sealed class ParticleSystem : Component
    {
        internal bool playing;

        /// <summary>
        /// Only 1 while playing, else 0; Unity counts the live particles.
        /// </summary>
        public int particleCount
        {
            get { return playing ? 1 : 0; }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
            {
                p.playing = true;
            }
        }

        public void Stop()
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
            {
                p.playing = false;
            }
        }

        public void Clear(bool withChildren)
        {
        }
    }
}
