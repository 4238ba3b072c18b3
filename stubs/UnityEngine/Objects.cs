// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, ScriptableObject, Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        string objName = "";

        public virtual string name { get => objName; set => objName = value; }
        public override int GetHashCode() => id;
        public override bool Equals(object o) => o == null ? destroyed : o is Object x && this == x;

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static Object Instantiate(Object original) => Engine.Instantiate(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Instantiate(original, position, rotation);
        public static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed || Engine.pendingDestroy.Contains(obj)) return;
            Engine.pendingDestroy.Add(obj);
        }
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.go;
            if (g != null) g.transform.root.go.keep = true;
        }
        public static Object[] FindObjectsOfType(Type type) => Engine.FindObjects(type).ToArray();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects(typeof(T)).ConvertAll(o => (T)o).ToArray();
        internal virtual Object CloneAsset()
        {
            var c = (Object)MemberwiseClone();
            c.id = ++nextId;
            return c;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool self = true, prefab, keep;
        internal readonly Transform tr;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            tr = new Transform();
            Attach(tr);
            Engine.objects.Add(this);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool activeSelf => self;
        public bool activeInHierarchy => !prefab && !destroyed && Chain;
        internal bool Chain => self && (tr.par == null || tr.par.go.Chain);
        internal bool Live => !prefab && !destroyed;

        public void SetActive(bool value)
        {
            if (self == value) return;
            self = value;
            if (value) Engine.Activate(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour mb && activeInHierarchy) Engine.Awaken(mb);
            return c;
        }

        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() where T : Component => components.FindAll(c => c is T).ConvertAll(c => (T)c).ToArray();

        public static GameObject Find(string name)
        {
            // Only whole names are compared, unlike Unity's GameObject.Find, which treats a name
            // containing '/' as a path through the hierarchy.
            foreach (var g in Engine.objects) if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }

        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (var c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                var m = Engine.FindMethod(mb.GetType(), methodName, 1) ?? Engine.FindMethod(mb.GetType(), methodName, 0);
                if (m == null) continue;
                received = true;
                Engine.Call(m, mb, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            if (!received) Engine.Output("error: SendMessage " + methodName + " has no receiver!");
        }

        public Renderer renderer => GetComponent<Renderer>();
        public Collider2D collider2D => GetComponent<Collider2D>();
        public GUITexture guiTexture => GetComponent<GUITexture>();
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.tr;
        public override string name { get => go?.name; set => go.name = value; }
        public T GetComponent<T>() where T : Component => go.GetComponent<T>();
        public T[] GetComponents<T>() where T : Component => go.GetComponents<T>();
        public Renderer renderer => go.renderer;
        public GUITexture guiTexture => go.guiTexture;
        internal virtual void AfterCopy() { }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Here this is a plain flag and setting it calls no OnEnable or OnDisable, unlike Unity,
        /// which calls them when the behaviour's object is active.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitingFor;
        internal bool done;
        internal int lastFrame;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal int guiDepth;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time });
    }

    public class Transform : Component
    {
        Vector3 lp, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;
        internal Transform par;
        internal readonly List<Transform> kids = new List<Transform>();

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }

        public Vector3 position
        {
            get => par == null ? lp : par.TransformPoint(lp);
            set => lp = par == null ? value : par.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => par == null ? lr : par.rotation * lr;
            set => lr = par == null ? value : Quaternion.Inverse(par.rotation) * value;
        }
        public Vector3 lossyScale => par == null ? ls : Vector3.Scale(par.lossyScale, ls);

        public Transform parent { get => par; set => SetParent(value, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, par)) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            par?.kids.Remove(this);
            par = p;
            p?.kids.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 s = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(Div(ws.x, s.x), Div(ws.y, s.y), Div(ws.z, s.z));
            }
            Engine.Activate(go);
        }
        internal void SetParentRaw(Transform p) { par = p; p.kids.Add(this); }
        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public Transform root => par == null ? this : par.root;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = lp + lr * Vector3.Scale(ls, p);
            return par == null ? v : par.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (par != null) p = par.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(lr) * (p - lp);
            return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
        }

        public void Rotate(Vector3 eulerAngles) => lr = lr * Quaternion.Euler(eulerAngles);
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            if (axis.sqrMagnitude < 1e-12f) return;
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
    }

    public class ScriptableObject : Object
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class UnityException : Exception
    {
    }

    public static class Debug
    {
        static string Text(object m) => m == null ? "Null" : m.ToString();
        public static void Log(object message) => Engine.Output(Text(message));
        public static void LogException(Exception e) => Engine.Report(e);
    }
}
