// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform and the inspector attributes), written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public Type type; public RequireComponent(Type t) { type = t; } }

    public class Object
    {
        string objName;
        // set once destroyed: the object then compares equal to null, as in Unity
        internal bool destroyed;

        public virtual string name { get { return objName; } set { objName = value; } }

        static bool isNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (isNull(a) || isNull(b)) return isNull(a) && isNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !isNull(o); }
        public override bool Equals(object o) { return o is Object u ? this == u : o == null && destroyed; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.instantiate(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.instantiate(original, parent); }
        public static Object Instantiate(Object original) { return Engine.instantiate(original, null); }
        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float t) { Engine.destroy(obj, t); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type t)
        {
            foreach (GameObject go in Engine.allObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (t.IsInstanceOfType(c)) return c;
            return null;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        // a stand-in for a scene object or prefab that isn't written: missing parts are made on demand
        internal bool placeholder;
        // a prefab asset: not in the scene, gets no messages
        internal bool asset;
        internal string scene;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.asset = asset;
            // Every new GameObject gets a RectTransform as its first component in this stub, where
            // Unity gives a plain Transform to objects that aren't UI elements; transform depends
            // on this first slot.
            components.Add(new RectTransform { gameObject = this });
            if (!asset) Engine.addRoot(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            // the subtree's behaviours that change state, in hierarchy order
            List<Behaviour> before = Engine.liveBehaviours(this);
            active = value;
            List<Behaviour> after = Engine.liveBehaviours(this);
            if (asset) return;
            if (value) foreach (Behaviour b in after) { if (!before.Contains(b)) Engine.enable(b); }
            else foreach (Behaviour b in before) { if (!after.Contains(b)) Engine.disable(b); }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type t) { return Engine.addComponent(this, t); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type t)
        {
            foreach (Component c in components) if (t.IsInstanceOfType(c)) return c;
            // a placeholder holds whatever component the code asks of it
            if (placeholder && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) return AddComponent(t);
            return null;
        }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>()
        {
            T found = GetComponentsInChildren<T>(true).FirstOrDefault(c => !(c is Component x) || x.gameObject.activeInHierarchy || placeholder);
            return found != null || !placeholder ? found : GetComponent<T>();
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> r = new List<T>();
            collect(this, includeInactive, r);
            return r.ToArray();
        }
        static void collect<T>(GameObject go, bool inactive, List<T> r)
        {
            if (!inactive && !go.activeInHierarchy) return;
            r.AddRange(go.components.OfType<T>());
            foreach (Transform c in go.transform.children.ToArray()) collect(c.gameObject, inactive, r);
        }

        // finds an active object by name or path
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.allObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go.name == name) return go;
                // A leading '/' is dropped here, so the path can match at any depth, while in
                // Unity a leading '/' ties the path to a root object.
                if (name.Contains("/") && Engine.pathOf(go).EndsWith(name.TrimStart('/'))) return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } internal set { go = value; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type t) { return go.GetComponent(t); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                bool was = isActiveAndEnabled;
                isEnabled = value;
                if (go.asset) return;
                if (!was && isActiveAndEnabled) Engine.enable(this);
                else if (was && !isActiveAndEnabled) Engine.disable(this);
            }
        }
        public bool isActiveAndEnabled { get { return isEnabled && go != null && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.startCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Engine.findMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started"); return null; }
            return Engine.startCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
        }
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines.ToArray()) if (c.methodName == methodName) c.stop();
        }
        public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) c.stop(); }

        public void Invoke(string methodName, float time) { Engine.invoke(this, methodName, time); }
        public void CancelInvoke(string methodName) { Engine.cancelInvoke(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform parentTf;
        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTf; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }

        // world values: the parent's offset and scale applied (a mirrored parent mirrors its children;
        // rotation of parents is left out)
        public Vector3 position
        {
            get { return parentTf == null ? localPosition : parentTf.position + scaled(localPosition, parentTf.lossyScale, false); }
            set { localPosition = parentTf == null ? value : scaled(value - parentTf.position, parentTf.lossyScale, true); }
        }
        static float scaled(float v, float s, bool undo) { return !undo ? v * s : s == 0 ? v : v / s; }
        static Vector3 scaled(Vector3 v, Vector3 s, bool undo) { return new Vector3(scaled(v.x, s.x, undo), scaled(v.y, s.y, undo), scaled(v.z, s.z, undo)); }
        public Vector3 eulerAngles
        {
            get { return parentTf == null ? localEulerAngles : parentTf.eulerAngles + localEulerAngles; }
            set { localEulerAngles = parentTf == null ? value : value - parentTf.eulerAngles; }
        }
        public Quaternion rotation { get { return Quaternion.Euler(eulerAngles); } set { eulerAngles = value.eulerAngles; } }
        public Vector3 lossyScale { get { return parentTf == null ? localScale : scaled(localScale, parentTf.lossyScale, false); } }

        /// <summary>
        /// The offset is added straight to localPosition in this stub; Unity's Translate with no
        /// Space moves along the object's own rotated axes, in world units.
        /// </summary>
        public void Translate(Vector3 v) { localPosition = localPosition + v; }
        /// <summary>
        /// Euler angles are simply added here, whereas Unity composes the rotations, which gives a
        /// different result when more than one axis turns.
        /// </summary>
        public void Rotate(Vector3 e) { localEulerAngles = localEulerAngles + e; }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTf) return;
            Vector3 world = position;
            List<Behaviour> before = Engine.liveBehaviours(go);
            if (parentTf != null) parentTf.children.Remove(this);
            else Engine.removeRoot(go);
            parentTf = p;
            if (p != null) p.children.Add(this);
            else if (!go.asset) Engine.addRoot(go);
            if (worldPositionStays) position = world;
            List<Behaviour> after = Engine.liveBehaviours(go);
            foreach (Behaviour b in after) if (!before.Contains(b)) Engine.enable(b);
            foreach (Behaviour b in before) if (!after.Contains(b)) Engine.disable(b);
        }

        public Transform GetChild(int index)
        {
            // a placeholder makes the children that the code reaches for
            while (go.placeholder && children.Count <= index) Engine.placeholderChild(this, name + "_" + children.Count);
            return children[index];
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = t.children.FirstOrDefault(c => c.name == part);
                if (next == null)
                {
                    if (!go.placeholder) return null;
                    next = Engine.placeholderChild(t, part).transform;
                }
                t = next;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }

        /// <summary>
        /// A root object always answers 0 here and can't be reordered below, while Unity counts and
        /// moves root objects among the scene's other roots.
        /// </summary>
        public int GetSiblingIndex() { return parentTf == null ? 0 : parentTf.children.IndexOf(this); }
        public void SetSiblingIndex(int i)
        {
            if (parentTf == null) return;
            parentTf.children.Remove(this);
            parentTf.children.Insert(Math.Max(0, Math.Min(i, parentTf.children.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// This stub takes anchoredPosition as localPosition, ignoring the anchors that Unity
        /// measures it from.
        /// </summary>
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
    }
}
