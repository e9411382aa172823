// Stand-in for the game engine (UnityEngine): the host's player loop. It keeps the scene's objects,
// sends the messages, runs coroutines, clones prefabs, destroys objects and loads scenes. The example
// drives it: registers the scenes, loads the first and runs frames with the user's input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        internal const int Asset = -1, Kept = -2;
        internal static List<GameObject> Live = new List<GameObject>();
        internal static int CurrentScene = Asset;
        internal static bool Building;
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<(Object obj, double due)> doomed = new List<(Object, double)>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int pendingScene = -1;
        static GameObject hovered;
        internal static long Frame;

        /// <summary>What each scene index builds, registered by the host.</summary>
        public static Dictionary<int, Action> Scenes = new Dictionary<int, Action>();

        public static int LoadedScene { get; private set; } = -1;

        /// <summary>
        /// Every frame counts as 0.02 s, so game time advances only through Step; in Unity the
        /// frame time follows the real clock.
        /// </summary>
        internal static double Now => Frame * 0.02;

        /// <summary>Forgets every object, coroutine, scene and input, as a new start of the program.</summary>
        public static void Reset()
        {
            Live.Clear(); coroutines.Clear(); doomed.Clear(); Scenes.Clear();
            CurrentScene = Asset; Building = false; pendingScene = -1; hovered = null; Frame = 0; LoadedScene = -1;
            Input.Reset(); Screen.Reset(); Cursor.visible = true;
        }

        /// <summary>Loads a scene at once, as the engine does for the first scene of the build.</summary>
        public static void Load(int index)
        {
            foreach (GameObject go in Live.ToList())
                if (go.Alive && go.SceneOfRoot != Kept) Kill(go);
            Live.RemoveAll(g => !g.Alive);
            hovered = null;
            Building = true; CurrentScene = index;
            try { Scenes[index](); }
            finally { Building = false; }
            LoadedScene = index;
            foreach (GameObject go in Live.ToList()) if (go.SceneOfRoot == index) AwakeTree(go);
            foreach (MonoBehaviour b in Behaviours(false)) Send(b, "OnLevelWasLoaded", index);
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Input.BeginFrame();
            foreach (MonoBehaviour b in Behaviours(false))
                if (!b.Started) { b.Started = true; Send(b, "Start"); }
            // FixedUpdate is sent once per frame, right before Update; Unity may run it zero or
            // several times in one frame.
            foreach (MonoBehaviour b in Behaviours(true)) Send(b, "FixedUpdate");
            MouseMessages();
            foreach (MonoBehaviour b in Behaviours(true)) Send(b, "Update");
            foreach (Coroutine c in coroutines.ToList()) Resume(c);
            coroutines.RemoveAll(c => c.Done);
            foreach (var d in doomed.ToList())
                if (d.due <= Now + 1e-6) { doomed.Remove(d); Kill(d.obj); }
            Live.RemoveAll(g => !g.Alive);
            if (pendingScene >= 0) { int s = pendingScene; pendingScene = -1; Load(s); }
            Input.EndFrame();
            Frame++;
        }

        internal static void RequestLoad(int index) => pendingScene = index;

        static List<MonoBehaviour> Behaviours(bool startedOnly)
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in Live.ToList())
                if (go.Alive && go.activeInHierarchy)
                    foreach (Component c in go.Components.ToList())
                        if (c is MonoBehaviour b && b.Alive && b.enabled && (!startedOnly || b.Started)) list.Add(b);
            return list;
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methods[(type, name)] = m;
        }

        static void Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo m = FindMethod(b.GetType(), message, args.Length);
            if (m != null) Guard(() => m.Invoke(b, args));
        }

        /// <summary>Runs a handler; an exception is printed and the frame goes on, as the engine does.</summary>
        public static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
            }
        }

        internal static void AwakeTree(GameObject go)
        {
            if (Building || go.SceneOfRoot == Asset || !go.activeInHierarchy) return;
            foreach (Component c in go.Components.ToList())
                if (c is MonoBehaviour b && !b.Awoken) { b.Awoken = true; Send(b, "Awake"); }
            foreach (Transform t in go.transform.Children.ToList()) AwakeTree(t.gameObject);
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (Component c in go.Components)
            {
                if (c is AudioSource a) a.Stop();
                if (c is MonoBehaviour b) StopCoroutines(x => x.Owner == b);
            }
            foreach (Transform t in go.transform.Children) if (t.gameObject.Active) Deactivated(t.gameObject);
        }

        // ---- Lifetime ----

        internal static void Destroy(Object obj, float t)
        {
            if (obj is not null) doomed.Add((obj, Now + t));
        }

        static void Kill(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (Transform t in go.transform.Children.ToList()) Kill(t.gameObject);
                // A destroyed behaviour's coroutines end at their next resume (Resume checks Alive).
                foreach (Component c in go.Components) c.Destroyed = true;
                go.transform.Parent?.Children.Remove(go.transform);
                go.Destroyed = true;
            }
            else if (obj is Component c)
            {
                c.Go?.Components.Remove(c);
                c.Destroyed = true;
            }
            else obj.Destroyed = true;
        }

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var c = new Coroutine { Owner = owner, Routine = routine, Name = name };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines) if (which(c)) c.Done = true;
        }

        static void Resume(Coroutine c)
        {
            if (c.Done) return;
            if (!c.Owner.Alive || !c.Owner.gameObject.activeInHierarchy) { c.Done = true; return; }
            if (c.Wait is WaitUntil u) { if (!u.Predicate()) return; }
            else if (c.Wait != null && Now + 1e-6 < c.Due) return;
            Advance(c);
        }

        static void Advance(Coroutine c)
        {
            bool more = false;
            Guard(() => more = c.Routine.MoveNext());
            if (!more) { c.Done = true; return; }
            c.Wait = c.Routine.Current;
            // WaitForSecondsRealtime is counted in the same stepped time as WaitForSeconds. Any
            // other yielded value, a nested coroutine included, resumes on the next frame, whereas
            // Unity waits for a yielded coroutine to finish.
            c.Due = Now + (c.Wait is WaitForSeconds w ? w.Seconds : c.Wait is WaitForSecondsRealtime r ? r.Seconds : 0);
        }

        // ---- Mouse on 2D colliders ----

        static void MouseMessages()
        {
            GameObject hit = null;
            Camera cam = Live.Where(g => g.Alive && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
            if (cam != null)
            {
                Vector3 p = cam.ScreenToWorldPoint(Input.mousePosition);
                foreach (GameObject go in Live)
                {
                    BoxCollider2D box = go.Alive && go.activeInHierarchy ? go.GetComponent<BoxCollider2D>() : null;
                    if (box == null || !box.enabled) continue;
                    Vector3 c = go.transform.position;
                    // The hit is the first active collider in Live order whose box, centred on the
                    // object's position, contains the pointer; Unity picks the nearest collider
                    // along a ray from the camera.
                    if (Math.Abs(p.x - c.x) <= box.size.x / 2 && Math.Abs(p.y - c.y) <= box.size.y / 2) { hit = go; break; }
                }
            }
            if (hit != hovered)
            {
                if (hovered != null) SendAll(hovered, "OnMouseExit");
                hovered = hit;
                if (hit != null) SendAll(hit, "OnMouseEnter");
            }
            if (hit != null && Input.GetMouseButtonDown(0)) SendAll(hit, "OnMouseDown");
        }

        static void SendAll(GameObject go, string message)
        {
            foreach (Component c in go.Components.ToList())
                if (c is MonoBehaviour b && b.Started && b.enabled) Send(b, message);
        }

        // ---- UI pointer ----

        /// <summary>Presses a button as the pointer does; false when it takes no press.</summary>
        public static bool Press(Selectable button)
        {
            if (button == null || !button.interactable || !button.gameObject.activeInHierarchy) return false;
            // The pointer is over the controls, at the right edge of the screen, off the grid of dots.
            Input.mousePosition = new Vector3(Screen.width - 1, Screen.height / 2f, 0);
            Input.mouseHeld = true;
            foreach (Component c in button.gameObject.Components.ToList())
                if (c is IPointerDownHandler h) Guard(() => h.OnPointerDown(new PointerEventData()));
            return true;
        }

        /// <summary>Releases a pressed button; a button still interactable and shown fires its click.</summary>
        public static void Release(Selectable button)
        {
            Input.mouseHeld = false;
            foreach (Component c in button.gameObject.Components.ToList())
                if (c is IPointerUpHandler h) Guard(() => h.OnPointerUp(new PointerEventData()));
            if (button is Button b && b.interactable && b.gameObject.activeInHierarchy) Guard(() => b.onClick.Invoke());
        }

        // ---- Instantiate ----

        internal static T Clone<T>(T original, Transform parent, bool placed, Vector3 position) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            copy.Scene = CurrentScene;
            if (parent is not null) copy.transform.SetParent(parent, false);
            if (placed) copy.transform.position = position;
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && from is not Transform) CopyFields(from, pair.Value, map, true);
            Register(copy);
            AwakeTree(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, CurrentScene) { tag = source.tag, Active = source.Active };
            map[source] = copy;
            foreach (Component c in source.Components)
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                map[c] = n;
                copy.Attach(n);
                if (c is Transform t) copy.transform = (Transform)n;
                if (c is RectTransform r) ((RectTransform)n).sizeDelta = r.sizeDelta;
            }
            copy.transform.localPosition = source.transform.localPosition;
            foreach (Transform child in source.transform.Children)
            {
                Transform ct = CloneTree(child.gameObject, map).transform;
                ct.Parent = copy.transform;
                copy.transform.Children.Add(ct);
            }
            return copy;
        }

        static void Register(GameObject go)
        {
            if (go.SceneOfRoot == Asset) return;
            Live.Add(go);
            foreach (Transform t in go.transform.Children) Register(t.gameObject);
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, bool serializedOnly)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (serializedOnly && (f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField))))) continue;
                    f.SetValue(to, CloneValue(f.GetValue(from), map));
                }
        }

        static object CloneValue(object v, Dictionary<object, object> map)
        {
            if (v is null || v is string || v.GetType().IsValueType) return v;
            if (map.TryGetValue(v, out object mapped)) return mapped;
            Type t = v.GetType();
            if (v is Object) return v;
            if (v is Delegate d)
                return d.Target is null ? d : Delegate.CreateDelegate(t, CloneValue(d.Target, map), d.Method);
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CloneValue(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList list && t.IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (object o in list) n.Add(CloneValue(o, map));
                return n;
            }
            if (t.IsSerializable || t.IsDefined(typeof(CompilerGeneratedAttribute)))
            {
                object n = RuntimeHelpers.GetUninitializedObject(t);
                map[v] = n;
                CopyFields(v, n, map, false);
                return n;
            }
            return v;
        }
    }
}
