// Stand-in for the Unity engine: objects, game objects, components and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int count;
        [NonSerialized] int id = ++count;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName = "";

        public string name
        {
            get { return this is Component c ? c.gameObject.name : objectName; }
            set { if (this is Component c) c.gameObject.name = value; else objectName = value; }
        }
        public int GetInstanceID() { return id; }

        static bool Gone(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Gone(o); }

        /// <summary>The live components of that type on active scene objects.</summary>
        public static T[] FindObjectsOfType<T>()
        {
            return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
        }

        public static void Destroy(Object o, float t = 0) { if (!Gone(o)) Engine.destroys.Add(new KeyValuePair<Object, double>(o, Engine.Now + t)); }

        public static Object Instantiate(Object original) { return Instantiate<Object>(original); }
        /// <summary>
        /// Only a GameObject can be cloned here, and a component passed in throws an invalid cast,
        /// while Unity clones the component's GameObject and returns the copy's matching component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object { return (T)(Object)Clone((GameObject)(Object)original); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject g = Clone((GameObject)original);
            g.transform.position = position;
            g.transform.rotation = rotation;
            return g;
        }

        // Copies the whole hierarchy with its components, then points every reference that aimed
        // inside the original at the matching part of the copy.
        static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map)
            {
                if (!(pair.Key is Component from)) continue;
                for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    bool engine = t.Assembly == typeof(Object).Assembly;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsNotSerialized && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField))))
                            f.SetValue(pair.Value, Remap(f.GetValue(from), map));
                }
            }
            foreach (GameObject g in map.Values.OfType<GameObject>()) Engine.objects.Add(g);
            Engine.Enable(copy);
            return copy;
        }

        static GameObject CloneTree(GameObject o, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(o.name, true);
            g.tag = o.tag;
            g.active = o.active;
            map[o] = g;
            foreach (Component c in o.components)
            {
                var n = (Component)Activator.CreateInstance(c.GetType());
                n.go = g;
                g.components.Add(n);
                map[c] = n;
            }
            g.transform.parentT = parent;
            if (parent != null) parent.children.Add(g.transform);
            foreach (Transform child in o.transform.children) CloneTree(child.gameObject, g.transform, map);
            return g;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object m)) return m;
            if (value is Material mat) return mat.Copy();
            if (value is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            // Other values, Lists and plain serializable classes included, end up shared by
            // reference between original and copy, while Unity serializes them and gives the copy
            // its own.
            return value;
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool active = true, asset;
        public string tag = "Untagged";

        internal GameObject(string name, bool bare) { this.name = name; }

        /// <summary>A new scene object; a RectTransform among the types makes it a UI object.</summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            bool rect = types.Contains(typeof(RectTransform));
            var t = rect ? new RectTransform() : new Transform();
            t.go = this;
            components.Add(t);
            Engine.objects.Add(this);
            foreach (Type type in types) if (type != typeof(RectTransform)) AddComponent(type);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy); } }
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            // Deactivating calls nothing here, while Unity sends OnDisable to the enabled scripts
            // of an object that leaves the active hierarchy.
            if (!was && activeInHierarchy) Engine.Enable(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.go = this;
            components.Add(c);
            if (!Engine.building && !asset && activeInHierarchy) Engine.Call(c as MonoBehaviour, "OnEnable");
            return c;
        }

        public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            if (!activeInHierarchy) return found.ToArray();
            found.AddRange(GetComponents<T>());
            foreach (Transform child in transform.children) found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            return found.ToArray();
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
            if (transform.parentT != null) transform.parentT.children.Remove(transform);
            foreach (Component c in components) c.destroyed = true;
            Engine.objects.Remove(this);
            base.DestroyNow();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string t) { return go.tag == t; }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }

        internal override void DestroyNow()
        {
            go.components.Remove(this);
            base.DestroyNow();
        }
    }

    public class Behaviour : Component
    {
        bool on = true;
        /// <summary>
        /// Setting this only stores the flag, while Unity calls OnEnable or OnDisable on a script
        /// of an active object when the value changes.
        /// </summary>
        public bool enabled { get { return on; } set { on = value; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new KeyValuePair<double, Action>(Engine.Now + time, new Invoked { owner = this, name = methodName }.Run));
        }

        /// <summary>Drops this script's pending Invokes of that method.</summary>
        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(t => t.Value.Target is Invoked i && i.owner == this && i.name == methodName);
        }

        class Invoked
        {
            public MonoBehaviour owner;
            public string name;
            public void Run() { Engine.Call(owner, name); }
        }

        public void StartCoroutine(IEnumerator routine) { Engine.Resume(this, routine); }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localSc = Vector3.one;
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localSc; } set { localSc = value; } }

        public Vector3 position
        {
            get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
            set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? localRot : parentT.rotation * localRot; }
            set { localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        Vector3 lossyScale { get { return parentT == null ? localSc : Vector3.Scale(parentT.lossyScale, localSc); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 l = localPos + localRot * Vector3.Scale(localSc, p);
            return parentT == null ? l : parentT.TransformPoint(l);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(localRot) * ((parentT == null ? p : parentT.InverseTransformPoint(p)) - localPos);
            return new Vector3(l.x / localSc.x, l.y / localSc.y, l.z / localSc.z);
        }

        public Transform parent { get { return parentT; } set { SetParent(value); } }

        /// <summary>Keeps the world position, rotation and scale.</summary>
        public void SetParent(Transform p)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (parentT != null) parentT.children.Remove(this);
            parentT = p;
            if (p != null) p.children.Add(this);
            position = pos;
            rotation = rot;
            Vector3 ps = p == null ? Vector3.one : p.lossyScale;
            localSc = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
        }

        /// <summary>
        /// Only a direct child with exactly that name matches here, while Unity's Find and
        /// FindChild also take a slash-separated path down through descendants.
        /// </summary>
        public Transform FindChild(string n) { return children.FirstOrDefault(c => c.name == n); }
        public Transform GetChild(int i) { return children[i]; }
        public int childCount { get { return children.Count; } }

        public void Rotate(Vector3 eulerAngles) { localRot = localRot * Quaternion.Euler(eulerAngles); }
        public void Rotate(Vector3 axis, float angle) { localRot = localRot * Quaternion.AngleAxis(angle, axis); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class MultilineAttribute : Attribute { }
    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }
}
