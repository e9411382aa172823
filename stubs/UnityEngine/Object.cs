// Stand-in for the game engine (UnityEngine): objects, GameObjects, components and transforms.
// Only what the scripts of src/ and the example call; the engine itself can't be had here.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool Destroyed;

        public virtual string name { get => _name; set => _name = value; }

        internal virtual bool Alive => !Destroyed;

        static bool IsNull(Object o) => o is null || !o.Alive;

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null, false, default);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original, parent, false, default);

        /// <summary>
        /// The rotation argument is dropped in this stub, and both position overloads pass only the
        /// position on. Unity applies the rotation to the clone as well.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Engine.Clone(original, null, true, position);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => Engine.Clone(original, parent, true, position);

        /// <summary>The components of type T on the active objects of the loaded scene and the kept ones.</summary>
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            var found = new List<T>();
            foreach (GameObject go in Engine.Live)
                if (go.Alive && go.activeInHierarchy) found.AddRange(go.GetComponents<T>());
            return found.ToArray();
        }

        public static void Destroy(Object obj) => Engine.Destroy(obj, 0);

        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is not null) go.transform.root.gameObject.Scene = Engine.Kept;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool Active = true;
        internal int Scene;
        internal List<Component> Components = new List<Component>();

        public Transform transform { get; internal set; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            Scene = Engine.CurrentScene;
            transform = new Transform();
            Attach(transform);
            if (Scene != Engine.Asset) Engine.Live.Add(this);
        }

        internal GameObject(string name, int scene)
        {
            this.name = name;
            Scene = scene;
        }

        internal void Attach(Component c)
        {
            c.Go = this;
            Components.Add(c);
        }

        internal int SceneOfRoot => transform.root.gameObject.Scene;

        public bool activeSelf => Active;

        public bool activeInHierarchy => Active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (Active == value) return;
            bool was = activeInHierarchy;
            Active = value;
            if (was && !activeInHierarchy) Engine.Deactivated(this);
            if (!was && activeInHierarchy) Engine.AwakeTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type) == null) AddComponent(r.m_Type);
            if (type == typeof(RectTransform))
            {
                if (transform is RectTransform) return transform;
                RectTransform rt = new RectTransform();
                rt.Take(transform);
                Components[Components.IndexOf(transform)] = rt;
                rt.Go = this;
                transform = rt;
                return rt;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour) Engine.AwakeTree(this);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in Components) if (c is T t && c.Alive) found.Add(t);
            return found.ToArray();
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in Components) if (type.IsInstanceOfType(c) && c.Alive) return c;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // In this stub a tag that is not defined just finds nothing and gives null. Unity
            // throws for a tag that is not set up in the project.
            foreach (GameObject go in Engine.Live) if (go.Alive && go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject Go;

        internal override bool Alive => !Destroyed && Go is not null;

        public GameObject gameObject => Go;

        public Transform transform => Go?.transform;

        /// <summary>
        /// Only the getter is overridden, so setting a component's name writes the base field and
        /// leaves the GameObject's name unchanged. In Unity, setting it renames the GameObject.
        /// </summary>
        public override string name { get => Go?.name; }

        public T GetComponent<T>() => Go.GetComponent<T>();

        public T[] GetComponents<T>() => Go.GetComponents<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken, Started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            var m = Engine.FindMethod(GetType(), methodName, 0);
            return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName) => Engine.StopCoroutines(c => c.Owner == this && c.Name == methodName);

        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(c => c.Routine == routine);
    }

    public class Transform : Component
    {
        Vector3 local;
        internal Transform Parent;
        internal List<Transform> Children = new List<Transform>();

        public Vector3 localPosition { get => local; set => local = value; }

        /// <summary>A canvas overlays the screen: it stays at the screen's centre, whatever its size.</summary>
        public Vector3 position
        {
            // A child's position here just adds its parents' local offsets. Unity also applies the
            // parents' rotation and scale.
            get => Go?.GetComponent<Canvas>() is not null ? new Vector3(Screen.width / 2f, Screen.height / 2f, 0)
                : Parent is null ? local : Parent.position + local;
            set => local = Parent is null ? value : value - Parent.position;
        }

        public Transform parent => Parent;

        public Transform root => Parent is null ? this : Parent.root;

        public int childCount => Children.Count;

        public Transform GetChild(int index) => Children[index];

        /// <summary>Keeps the local position: every caller passes worldPositionStays false.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Parent?.Children.Remove(this);
            Parent = p;
            p?.Children.Add(this);
        }

        internal void Take(Transform old)
        {
            local = old.local;
            Parent = old.Parent;
            if (Parent is not null) Parent.Children[Parent.Children.IndexOf(old)] = this;
            Children = old.Children;
            foreach (Transform c in Children) c.Parent = this;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        /// <summary>
        /// In this stub it is the same as the local position. In Unity it is the pivot's offset
        /// from the anchor reference point, so it depends on the anchors.
        /// </summary>
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal string Name;
        internal object Wait;
        internal double Due;
        internal bool Done;
    }
}
