// Stand-in for the Unity engine: the player loop. It keeps the scene's objects, sends the
// messages by name (Awake, Start, Update, triggers, mouse, pause), runs coroutines, copies
// prefabs, loads scenes through the host's builders and takes the host's pointer and keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly List<Action> later = new List<Action>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool building, pointerHeld, pointerPressed;
        static List<GameObject> dragged = new List<GameObject>();
        internal static string pendingScene, activeScene;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static Vector3 pointer;
        static int frameCount;
        /// <summary>Exceptions the scripts threw, as Unity would log them.</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        /// <summary>Clears every object, scene, timer and loaded resource; PlayerPrefs go to the given file.</summary>
        public static void Reset(string prefsFile)
        {
            objects.Clear(); coroutines.Clear(); doomed.Clear(); later.Clear(); builders.Clear();
            touching.Clear(); dragged.Clear(); keysDown.Clear(); errors.Clear();
            pendingScene = activeScene = null; pointerHeld = pointerPressed = false; frameCount = 0;
            Time.time = Time.deltaTime = 0; Application.targetFrameRate = -1; Application.quit = false;
            Application.openedURL = null; Purchasing.UnityPurchasing.paidForTest = false;
            Resources.cache.Clear();
            PlayerPrefs.Open(prefsFile);
        }

        public static void AddScene(string name, Action builder) => builders[name] = builder;

        /// <summary>Takes the host-built object out of the scene: a prefab gets no messages until copied.</summary>
        public static void Prefab(GameObject g)
        {
            objects.Remove(g);
            g.isPrefab = true;
            foreach (Transform child in g.transform) Prefab(child.gameObject);
        }

        public static IEnumerable<GameObject> Live() => objects.Where(g => g.activeInHierarchy).ToList();

        internal static void Register(GameObject g) => objects.Add(g);

        internal static void Attach(GameObject g, Component c, bool awake)
        {
            c.owner = g;
            g.components.Add(c);
            if (awake && !building && !g.isPrefab && g.activeInHierarchy) Awake(c);
        }

        static void Awake(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            if (c is MonoBehaviour mb) Send(mb, "Awake");
        }

        static void AwakeTree(GameObject g)
        {
            if (!g.activeInHierarchy || g.isPrefab) return;
            foreach (Component c in g.components.ToList()) Awake(c);
            foreach (Transform child in g.transform) AwakeTree(child.gameObject);
        }

        /// <summary>
        /// In this stub, activation only wakes the tree and deactivation only stops coroutines.
        /// Unity also sends OnEnable and OnDisable.
        /// </summary>
        internal static void ActiveChanged(GameObject g)
        {
            if (g.activeInHierarchy) { if (!building) AwakeTree(g); }
            else foreach (MonoBehaviour mb in g.GetComponentsInChildren<MonoBehaviour>()) StopCoroutines(mb);
        }

        /// <summary>Calls the message on the behaviour if its class (or a base) declares it, private or not.</summary>
        static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            var key = (mb.GetType(), message);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = mb.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length == args.Length);
                methods[key] = m;
            }
            if (m == null) return;
            try
            {
                if (m.Invoke(mb, args) is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { Fail(e.InnerException); }
        }

        static void Fail(Exception e)
        {
            errors.Add(e);
            Console.Error.WriteLine(e);
        }

        static IEnumerable<MonoBehaviour> Behaviours(GameObject g) =>
            g.components.OfType<MonoBehaviour>().Where(b => b.enabled && !b.destroyed).ToList();

        static void SendAll(string message, params object[] args)
        {
            foreach (GameObject g in Live())
                foreach (MonoBehaviour mb in Behaviours(g))
                    if (mb.started && g.activeInHierarchy) Send(mb, message, args);
        }

        /// <summary>Copies a prefab or scene object: its hierarchy, components and serialized fields.</summary>
        internal static T Copy<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool wasBuilding = building;
            building = true;
            GameObject copy = CopyTree(source, map);
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            building = wasBuilding;
            if (!building) AwakeTree(copy);
            return (T)(original is GameObject ? copy : map[original]);
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            foreach (Component c in source.components)
                if (!(c is Transform))
                {
                    var made = (Component)Activator.CreateInstance(c.GetType());
                    Attach(copy, made, false);
                    map[c] = made;
                }
            foreach (Transform child in source.transform)
                CopyTree(child.gameObject, map).transform.parent = copy.transform;
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic && !f.IsNotSerialized && !f.IsInitOnly) || f.IsDefined(typeof(SerializeField)))
                        f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Values that are not Unity objects, such as instances of a serializable class, end up
            // shared by the original and the copy. Unity's Instantiate gives the copy its own
            // instance.
            return value;
        }

        internal static void Destroy(Object o)
        {
            if (o != null && !doomed.Contains(o)) doomed.Add(o);
        }

        internal static void Keep(Object o)
        {
            GameObject g = o as GameObject ?? ((Component)o).gameObject;
            while (g.transform.parent != null) g = g.transform.parent.gameObject;
            g.kept = true;
        }

        /// <summary>
        /// This stub sends no OnDisable or OnDestroy to a removed behaviour, while Unity sends
        /// both.
        /// </summary>
        static void Remove(Object o)
        {
            if (o.destroyed) return;
            o.destroyed = true;
            if (o is Component c)
            {
                c.owner.components.Remove(c);
                if (c is MonoBehaviour mb) StopCoroutines(mb);
                return;
            }
            var g = (GameObject)o;
            foreach (Transform child in g.transform.children.ToList()) Remove(child.gameObject);
            foreach (Component c2 in g.components) { c2.destroyed = true; if (c2 is MonoBehaviour mb2) StopCoroutines(mb2); }
            g.transform.parent = null;
            objects.Remove(g);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner)) co.done = true;
        }

        static void Step(Coroutine co)
        {
            co.atEndOfFrame = false;
            co.waitingOn = null;
            co.until = 0;
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e) { co.done = true; Fail(e); return; }
            co.frame = frameCount;
            switch (co.routine.Current)
            {
                case WaitForSeconds w: co.until = Time.time + w.seconds; break;
                case WaitForEndOfFrame _: co.atEndOfFrame = true; break;
                case Coroutine inner: co.waitingOn = inner; break;
                case IEnumerator nested: co.waitingOn = StartCoroutine(co.owner, nested); break;
            }
        }

        static bool Ready(Coroutine co) =>
            !co.done && !co.atEndOfFrame && co.frame < frameCount && Time.time >= co.until - 1e-4f
            && (co.waitingOn == null || co.waitingOn.done);

        /// <summary>Runs an action in the next frame after its Starts, where Unity delivers input: the host's
        /// clicks and app pauses, the ad stand-in's end of an ad. An exception is logged like a message's.</summary>
        public static void Later(Action action) => later.Add(action);

        public static void PointerDown(Vector2 screen) { pointer = screen; pointerHeld = pointerPressed = true; }
        public static void PointerMove(Vector2 screen) => pointer = screen;
        public static void PointerUp() { pointerHeld = false; dragged.Clear(); }
        public static void PressKey(KeyCode key) => keysDown.Add(key);
        public static void ApplicationPause(bool paused) => Later(() => SendAll("OnApplicationPause", paused));

        /// <summary>Runs whole frames for the given seconds of game time.</summary>
        public static void Run(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end - 1e-4f && !Application.quit) Frame();
        }

        public static void Frame()
        {
            // In this stub, every frame lasts exactly 1/targetFrameRate of game time, or 1/60 s
            // when no rate is set. In Unity, deltaTime is the measured length of the last frame.
            Time.deltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            Time.time += Time.deltaTime;
            frameCount++;
            if (pendingScene != null) LoadPending();
            foreach (GameObject g in Live())
                foreach (MonoBehaviour mb in Behaviours(g))
                    if (!mb.started && mb.awoken && g.activeInHierarchy) { mb.started = true; Send(mb, "Start"); }
            // This stub checks triggers once per frame before Update, while Unity runs physics in
            // FixedUpdate steps, which can be zero or several per frame.
            Triggers();
            Pointer();
            foreach (Action a in later.ToList())
            {
                later.Remove(a);
                try { a(); } catch (Exception e) { Fail(e); }
            }
            SendAll("Update");
            foreach (Coroutine co in coroutines.ToList())
                if (Ready(co)) Step(co);
            foreach (Animator anim in Live().SelectMany(g => g.components.OfType<Animator>()).ToList()) anim.Advance(Time.deltaTime);
            foreach (Coroutine co in coroutines.ToList())
                if (!co.done && co.atEndOfFrame && co.frame < frameCount + 1) Step(co);
            foreach (Object o in doomed.ToList()) Remove(o);
            doomed.Clear();
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            keysDown.Clear();
        }

        static void LoadPending()
        {
            string scene = pendingScene;
            pendingScene = null;
            foreach (GameObject g in objects.ToList())
                if (g.transform.parent == null && !g.kept) Remove(g);
            doomed.Clear(); touching.Clear(); dragged.Clear();
            activeScene = scene;
            int first = objects.Count;
            building = true;
            builders[scene]();
            building = false;
            foreach (GameObject g in objects.Skip(first).ToList())
                if (g.transform.parent == null) AwakeTree(g);
        }

        static IEnumerable<Collider2D> Colliders() =>
            Live().SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        /// <summary>
        /// In this stub, any two enabled, overlapping colliders on different objects trigger, with
        /// no Rigidbody2D or isTrigger needed, and OnTriggerExit2D is never sent. Unity needs a
        /// rigidbody and a trigger collider, and it sends Exit when they part.
        /// </summary>
        static void Triggers()
        {
            var now = new HashSet<(Collider2D, Collider2D)>();
            // What was destroyed before this frame is gone before its physics, as in Unity.
            var list = Colliders().Where(c => !Doomed(c.gameObject)).ToList();
            for (int i = 0; i < list.Count; i++)
                for (int j = i + 1; j < list.Count; j++)
                {
                    Collider2D a = list[i], b = list[j];
                    if (a.gameObject == b.gameObject || !a.Overlaps(b)) continue;
                    now.Add((a, b));
                    string message = touching.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                    foreach (MonoBehaviour mb in Behaviours(a.gameObject)) Send(mb, message, b);
                    foreach (MonoBehaviour mb in Behaviours(b.gameObject)) Send(mb, message, a);
                }
            touching = now;
        }

        static bool Doomed(GameObject g) => doomed.Contains(g) || (g.transform.parent != null && Doomed(g.transform.parent.gameObject));

        static void Pointer()
        {
            if (pointerPressed)
            {
                pointerPressed = false;
                Vector2 world = Camera.main.ScreenToWorldPoint(pointer);
                // In this stub, every collider under the pointer gets OnMouseDown and no OnMouseUp
                // follows release. Unity sends OnMouseDown to the nearest hit collider only and
                // does send OnMouseUp.
                dragged = Colliders().Where(c => c.Contains(world)).Select(c => c.gameObject).Distinct().ToList();
                foreach (GameObject g in dragged) foreach (MonoBehaviour mb in Behaviours(g)) Send(mb, "OnMouseDown");
            }
            else if (pointerHeld)
                foreach (GameObject g in dragged.Where(d => d.activeInHierarchy).ToList())
                    foreach (MonoBehaviour mb in Behaviours(g)) Send(mb, "OnMouseDrag");
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public static bool operator ==(Scene a, Scene b) => a.name == b.name;
        public static bool operator !=(Scene a, Scene b) => a.name != b.name;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        public static void LoadScene(string name) => Engine.pendingScene = name;
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
        public static Scene GetSceneByName(string name) => new Scene { name = name == Engine.activeScene ? name : null };
    }
}
