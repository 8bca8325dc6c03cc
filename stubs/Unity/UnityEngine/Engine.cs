// Stand-in for Unity (UnityEngine core): the hooks a host uses to define scenes and prefabs and to run the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double at;
            internal int frame;
        }

        internal sealed class SceneLoad
        {
            internal string name;
            internal LoadSceneMode mode;
            internal AsyncOperation operation;
        }

        private enum Mode
        {
            Live,
            Scene,
            Asset
        }

        private static readonly Dictionary<string, Action> sceneDefs = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
        private static readonly List<string> sceneNames = new List<string>();
        private static readonly Dictionary<string, Func<GameObject>> prefabDefs = new Dictionary<string, Func<GameObject>>();
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        private static Mode mode = Mode.Live;
        private static SceneData building;
        // Components made while their messages wait: during a scene or prefab build, or an Instantiate.
        internal static List<Component> capture;

        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<SceneData> loaded = new List<SceneData>();
        internal static SceneData active;
        private static SceneData dontDestroy;

        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<SceneLoad> sceneLoads = new List<SceneLoad>();
        private static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        private static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        private static BoxCollider2D pressed;
        private static BoxCollider2D hovered;

        internal static int frame;
        internal static int fixedSteps;
        internal static double time;
        private static double fixedTime;

        internal static event Action Tick;

        public static void DefineScene(string name, Action build)
        {
            if (!sceneDefs.ContainsKey(name))
            {
                sceneNames.Add(name);
            }
            sceneDefs[name] = build;
        }

        public static void DefinePrefab(string path, Func<GameObject> build)
        {
            string key = PrefabKey(path);
            prefabDefs[key] = build;
            prefabs.Remove(key);
        }

        // Tags are not part of the game's surface: the host sets them here (CompareTag reads them).
        public static void SetTag(GameObject gameObject, string tag)
        {
            gameObject.tag = tag;
        }

        // A call a scene file binds to an event in the inspector (a persistent call).
        public static void Bind(Events.UnityEventBase unityEvent, Action call)
        {
            unityEvent.persistentCalls.Add(call);
        }

        // The parameters an animator was set, its bools with their values and then its triggers: the host shows them.
        public static string Parameters(Animator animator)
        {
            List<string> set = new List<string>();
            foreach (KeyValuePair<string, bool> parameter in animator.bools)
            {
                set.Add(parameter.Key + "=" + parameter.Value);
            }
            set.AddRange(animator.triggers);
            return string.Join(" ", set);
        }

        public static void LoadScene(string name)
        {
            LoadNow(name, LoadSceneMode.Single);
        }

        public static void PressKey(KeyCode key)
        {
            Input.pendingKeys.Add(key);
        }

        public static void Click(float x, float y)
        {
            Input.pendingClick = new Vector3(x, y, 0);
        }

        public static void MoveMouse(float x, float y)
        {
            Input.pendingMove = new Vector3(x, y, 0);
        }

        public static void Hold(float x, float y)
        {
            Input.pendingHold = new Vector3(x, y, 0);
        }

        public static IEnumerable<GameObject> Roots()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (SceneData scene in loaded)
            {
                scene.roots.ForEach(t => roots.Add(t.gameObject));
            }
            dontDestroy?.roots.ForEach(t => roots.Add(t.gameObject));
            return roots;
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds * 60 - 0.001);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        public static void Step()
        {
            frame++;
            // Every frame is exactly 1/60 second of unscaled time here, where Unity measures the
            // real time between frames.
            Time.unscaledDeltaTime = 1f / 60f;
            Time.frameDelta = Time.unscaledDeltaTime * Time.timeScale;
            time += Time.frameDelta;
            Input.BeginFrame();

            ActivateScene();
            RunStarts();

            while (fixedTime + Time.fixedDeltaTime <= time + 1e-9)
            {
                fixedTime += Time.fixedDeltaTime;
                fixedSteps++;
                Time.inFixedStep = true;
                SendToAll("FixedUpdate");
                Triggers();
                foreach (Coroutine c in coroutines.ToArray())
                {
                    if (!c.done && c.waiting is WaitForFixedUpdate && c.yieldFixed < fixedSteps)
                    {
                        c.Advance();
                    }
                }
                Time.inFixedStep = false;
            }

            MouseMessages();
            SendToAll("Update");

            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.ReadyAfterUpdate())
                {
                    c.Advance();
                }
            }
            foreach (Invocation invocation in invokes.ToArray())
            {
                if (invocation.frame < frame && time >= invocation.at - 1e-6)
                {
                    invokes.Remove(invocation);
                    if (invocation.owner)
                    {
                        Call(invocation.owner, invocation.method, null);
                    }
                }
            }

            Tick?.Invoke();

            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.waiting is WaitForEndOfFrame)
                {
                    c.Advance();
                }
            }
            coroutines.RemoveAll(c => c.done);

            // Destroyed objects go only here, after the end-of-frame coroutines; Unity removes
            // them after the update loop and before rendering, so before those coroutines resume.
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
            Input.EndFrame();
        }

        internal static GameObject FindPrefab(string nameOrPath)
        {
            string key = PrefabKey(nameOrPath);
            if (!prefabDefs.ContainsKey(key))
            {
                key = null;
                foreach (string path in prefabDefs.Keys)
                {
                    if (path.Substring(path.LastIndexOf('/') + 1) == PrefabKey(nameOrPath))
                    {
                        key = path;
                        break;
                    }
                }
            }
            return key == null ? null : Prefab(key);
        }

        internal static GameObject PrefabAt(string path)
        {
            string key = PrefabKey(path);
            return prefabDefs.ContainsKey(key) ? Prefab(key) : null;
        }

        private static string PrefabKey(string path)
        {
            return path.Replace('\\', '/').Trim('/').ToLowerInvariant();
        }

        private static GameObject Prefab(string key)
        {
            if (!prefabs.TryGetValue(key, out GameObject prefab))
            {
                Mode oldMode = mode;
                List<Component> oldCapture = capture;
                mode = Mode.Asset;
                capture = new List<Component>();
                try
                {
                    prefab = prefabDefs[key]();
                    Serialized.Fill(capture, prefab);
                }
                finally
                {
                    mode = oldMode;
                    capture = oldCapture;
                }
                prefabs[key] = prefab;
            }
            return prefab;
        }

        public static void Send(GameObject go, string message, object argument = null)
        {
            List<MonoBehaviour> targets = new List<MonoBehaviour>();
            GameObject.Collect(go, targets, true);
            foreach (MonoBehaviour mb in targets)
            {
                if (!mb.destroyed && mb.isEnabled)
                {
                    Call(mb, message, argument);
                }
            }
        }

        internal static bool HasScene(string name)
        {
            return sceneDefs.ContainsKey(name);
        }

        internal static SceneData ActiveScene()
        {
            if (active == null)
            {
                active = new SceneData("");
                loaded.Add(active);
            }
            return active;
        }

        private static void ActivateScene()
        {
            if (sceneLoads.Count == 0)
            {
                return;
            }
            SceneLoad load = sceneLoads[0];
            // Progress jumps to 0.9 on the first frame and the scene loads on a later frame once
            // activation is allowed, one request per frame; in Unity the progress climbs as the
            // data loads.
            if (load.operation.progressValue < 0.9f)
            {
                load.operation.progressValue = 0.9f;
            }
            else if (load.operation.allowSceneActivation)
            {
                sceneLoads.RemoveAt(0);
                LoadNow(load.name, load.mode);
                load.operation.isDone = true;
            }
        }

        private static void LoadNow(string name, LoadSceneMode loadMode)
        {
            Action build = sceneDefs[name];
            if (loadMode == LoadSceneMode.Single)
            {
                foreach (SceneData old in loaded.ToArray())
                {
                    foreach (Transform root in old.roots.ToArray())
                    {
                        DestroyNow(root.gameObject);
                    }
                }
                loaded.Clear();
                active = null;
            }
            SceneData scene = new SceneData(sceneNames.Find(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase)));
            loaded.Add(scene);
            if (active == null)
            {
                active = scene;
            }

            Mode oldMode = mode;
            SceneData oldBuilding = building;
            List<Component> oldCapture = capture;
            List<Component> made = new List<Component>();
            mode = Mode.Scene;
            building = scene;
            capture = made;
            try
            {
                build();
                Serialized.Fill(made, null);
            }
            finally
            {
                mode = oldMode;
                building = oldBuilding;
                capture = oldCapture;
            }
            WakeNew(made);
        }

        internal static void Register(GameObject go)
        {
            if (mode == Mode.Asset)
            {
                go.isAsset = true;
                return;
            }
            go.scene = mode == Mode.Scene ? building : ActiveScene();
            go.scene.roots.Add(go.rectTransform);
            all.Add(go);
        }

        internal static void SetScene(GameObject go, SceneData scene)
        {
            go.scene = scene;
            foreach (Transform child in go.rectTransform.children)
            {
                SetScene(child.gameObject, scene);
            }
        }

        internal static void MoveToDontDestroy(GameObject go)
        {
            if (go.isAsset)
            {
                return;
            }
            if (dontDestroy == null)
            {
                dontDestroy = new SceneData("DontDestroyOnLoad");
            }
            go.rectTransform.Siblings().Remove(go.rectTransform);
            SetScene(go, dontDestroy);
            dontDestroy.roots.Add(go.rectTransform);
        }

        internal static Object FindLoaded(Type type)
        {
            foreach (GameObject go in all)
            {
                if (!go.destroyed && go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (type.IsInstanceOfType(c) && !c.destroyed)
                        {
                            return c;
                        }
                    }
                }
            }
            return null;
        }

        internal static void Added(Component component)
        {
            if (capture != null)
            {
                capture.Add(component);
            }
            else if (component is MonoBehaviour mb && !component.owner.isAsset && component.owner.activeInHierarchy)
            {
                Wake(mb);
            }
        }

        internal static void WakeNew(List<Component> made)
        {
            foreach (Component c in made)
            {
                if (c is MonoBehaviour mb && !mb.destroyed && !mb.owner.isAsset && mb.owner.activeInHierarchy)
                {
                    Wake(mb);
                }
            }
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake", null);
            }
            if (mb.isEnabled && !mb.enableSent && !mb.destroyed && mb.owner.activeInHierarchy)
            {
                mb.enableSent = true;
                Call(mb, "OnEnable", null);
                if (!mb.started)
                {
                    startQueue.Add(mb);
                }
            }
        }

        private static void Sleep(MonoBehaviour mb)
        {
            if (mb.enableSent)
            {
                mb.enableSent = false;
                Call(mb, "OnDisable", null);
            }
        }

        internal static void EnableChanged(MonoBehaviour mb, bool value)
        {
            if (value)
            {
                Wake(mb);
            }
            else
            {
                Sleep(mb);
            }
        }

        internal static void WakeTree(GameObject go)
        {
            if (capture != null)
            {
                return;
            }
            List<MonoBehaviour> targets = new List<MonoBehaviour>();
            GameObject.Collect(go, targets, false);
            foreach (MonoBehaviour mb in targets)
            {
                if (!mb.destroyed && mb.owner.activeInHierarchy)
                {
                    Wake(mb);
                }
            }
        }

        internal static void SleepTree(GameObject go)
        {
            List<MonoBehaviour> targets = new List<MonoBehaviour>();
            GameObject.Collect(go, targets, true);
            foreach (MonoBehaviour mb in targets)
            {
                if (!mb.owner.activeInHierarchy)
                {
                    Sleep(mb);
                    StopCoroutines(mb);
                }
            }
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == mb)
                {
                    c.done = true;
                }
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            // A Transform passed here matches none of the branches below and stays; Unity refuses
            // to destroy one and logs an error.
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    go.active = false;
                    SleepTree(go);
                }
                List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
                GameObject.Collect(go, behaviours, true);
                foreach (MonoBehaviour mb in behaviours)
                {
                    StopCoroutines(mb);
                    if (mb.awoken && !mb.destroyed)
                    {
                        Call(mb, "OnDestroy", null);
                    }
                }
                go.rectTransform.Siblings().Remove(go.rectTransform);
                go.rectTransform.parentTransform = null;
                MarkDestroyed(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    Sleep(mb);
                    StopCoroutines(mb);
                    if (mb.awoken)
                    {
                        Call(mb, "OnDestroy", null);
                    }
                }
                c.destroyed = true;
                c.owner.components.Remove(c);
            }
            else if (!(obj is Component))
            {
                obj.destroyed = true;
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            all.Remove(go);
            foreach (Transform child in go.rectTransform.children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        private static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                MonoBehaviour[] batch = startQueue.ToArray();
                startQueue.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    if (!mb.started && !mb.destroyed && mb.enableSent)
                    {
                        mb.started = true;
                        Call(mb, "Start", null);
                    }
                }
            }
        }

        private static void SendToAll(string message)
        {
            foreach (GameObject go in all.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.started && mb.isEnabled && !mb.destroyed && go.activeInHierarchy)
                    {
                        Call(mb, message, null);
                    }
                }
            }
        }

        private static List<BoxCollider2D> Colliders()
        {
            List<BoxCollider2D> colliders = new List<BoxCollider2D>();
            foreach (GameObject go in all)
            {
                if (!go.destroyed && go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (c is BoxCollider2D box && box.isEnabled && !box.destroyed)
                        {
                            colliders.Add(box);
                        }
                    }
                }
            }
            return colliders;
        }

        private static void Triggers()
        {
            List<BoxCollider2D> colliders = Colliders();
            HashSet<(BoxCollider2D, BoxCollider2D)> now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    // Any two enabled, overlapping box colliders on different objects count here;
                    // Unity also needs one of them to be a trigger and one to have a Rigidbody2D,
                    // and tests other shapes too.
                    if (colliders[i].owner != colliders[j].owner && colliders[i].Overlaps(colliders[j]))
                    {
                        now.Add((colliders[i], colliders[j]));
                    }
                }
            }
            HashSet<(BoxCollider2D, BoxCollider2D)> before = touching;
            touching = now;
            foreach ((BoxCollider2D a, BoxCollider2D b) in before)
            {
                if (!now.Contains((a, b)) && !now.Contains((b, a)))
                {
                    SendPair(a, b, "OnTriggerExit2D");
                }
            }
            foreach ((BoxCollider2D a, BoxCollider2D b) in now)
            {
                SendPair(a, b, before.Contains((a, b)) || before.Contains((b, a)) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
        }

        private static void SendPair(BoxCollider2D a, BoxCollider2D b, string message)
        {
            SendTo(a.owner, message, b);
            SendTo(b.owner, message, a);
        }

        private static void SendTo(GameObject go, string message, object argument)
        {
            if (go.destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.isEnabled && !mb.destroyed)
                {
                    Call(mb, message, argument);
                }
            }
        }

        // The topmost collider under the mouse hears it enter and, once the mouse is off it, leave, as each frame in Unity.
        private static void MouseMessages()
        {
            // OnMouseOver and OnMouseUpAsButton are not sent here, though Unity sends both.
            Vector3 point = Input.mousePosition;
            BoxCollider2D under = null;
            foreach (BoxCollider2D box in Colliders())
            {
                if (box.Contains(point.x, point.y) && (under == null || box.transform.position.z < under.transform.position.z))
                {
                    under = box;
                }
            }
            if (under != hovered)
            {
                BoxCollider2D left = hovered;
                hovered = under;
                if (left != null)
                {
                    SendTo(left.owner, "OnMouseExit", null);
                }
                if (under != null)
                {
                    SendTo(under.owner, "OnMouseEnter", null);
                }
            }
            if (Input.mouseDown)
            {
                pressed = under;
                if (pressed != null)
                {
                    SendTo(pressed.owner, "OnMouseDown", null);
                }
            }
            else if (Input.mouseUp && pressed != null)
            {
                BoxCollider2D released = pressed;
                pressed = null;
                SendTo(released.owner, "OnMouseUp", null);
            }
            else if (Input.mouseHeld && pressed != null)
            {
                SendTo(pressed.owner, "OnMouseDrag", null);
            }
        }

        internal static void Call(MonoBehaviour mb, string message, object argument)
        {
            Type type = mb.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null && t != typeof(Behaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == message && m.GetParameters().Length <= 1)
                        {
                            method = m;
                            break;
                        }
                    }
                }
                messages[(type, message)] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(mb, method.GetParameters().Length == 0 ? null : new[] { argument });
                // Any message returning an IEnumerator starts a coroutine here; Unity allows this
                // only for some, such as Start, and reports an error for Awake or Update.
                if (result is IEnumerator routine)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    internal sealed class SceneData
    {
        internal readonly string name;
        internal readonly List<Transform> roots = new List<Transform>();

        internal SceneData(string name)
        {
            this.name = name;
        }
    }
}
