// Stand-in for the Unity engine (not Unity's code): the object tree the game is built from.
// Object with deferred Destroy and Instantiate as a deep copy, GameObject, Component, Behaviour,
// MonoBehaviour and Transform, with only the members the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string m_Name = string.Empty;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        /// <summary>Takes effect at the end of the frame, as in Unity.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) PlayerLoop.pendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj != null) obj.DestroyNow();
        }

        internal virtual void DestroyNow() { destroyed = true; }

        /// <summary>
        /// Copies the object's tree with its components and their public fields; fields that point
        /// inside the copied tree are pointed at the copy. The copy is named "name(Clone)".
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = GameObject.Copy(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (!(pair.Key is Component) || pair.Key is Transform) continue;
                foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    Type t = field.FieldType;
                    if (!t.IsValueType && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)) continue;
                    object value = field.GetValue(pair.Key);
                    Object inside;
                    if (value is Object && map.TryGetValue((Object)value, out inside)) value = inside;
                    field.SetValue(pair.Value, value);
                }
            }
            PlayerLoop.Awaken(copy);
            return copy;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object && this == (Object)other; }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool m_Active = true;
        public string tag = "Untagged";
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            PlayerLoop.roots.Add(this);
        }

        public bool activeSelf { get { return m_Active; } }

        public bool activeInHierarchy
        {
            get { return m_Active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            m_Active = value;
            if (value) PlayerLoop.Awaken(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (activeInHierarchy) PlayerLoop.Awaken(c);
            return c;
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        /// <summary>Finds components of inactive objects and disabled components too.</summary>
        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components)
                if (!c.destroyed && c is T) return c as T;
            return null;
        }

        /// <summary>Calls the named method, private ones included, on every script of this object.</summary>
        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed)
                    PlayerLoop.Call(c, methodName, value);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject root in PlayerLoop.roots.ToArray())
            {
                GameObject found = root.FindTagged(tag);
                if (found != null) return found;
            }
            return null;
        }

        GameObject FindTagged(string wanted)
        {
            if (!activeInHierarchy) return null;
            if (tag == wanted) return this;
            foreach (Transform child in transform.children)
            {
                GameObject found = child.gameObject.FindTagged(wanted);
                if (found != null) return found;
            }
            return null;
        }

        internal static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.m_Active = source.m_Active;
            copy.tag = source.tag;
            copy.transform.SetParent(parent);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour) ((Behaviour)n).m_Enabled = ((Behaviour)c).m_Enabled;
                copy.Attach(n);
                map[c] = n;
            }
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            foreach (Transform child in source.transform.children)
                Copy(child.gameObject, copy.transform, map);
            return copy;
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            destroyed = true;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
            foreach (Component c in components) c.destroyed = true;
            transform.SetParent(null);
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }

        internal override void DestroyNow()
        {
            if (this is Transform) return;
            destroyed = true;
            gameObject.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        /// <summary>Turning a script on calls its OnEnable.</summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                bool turnedOn = value && !m_Enabled;
                m_Enabled = value;
                if (turnedOn) PlayerLoop.Call(this, "OnEnable", null);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time)
        {
            PlayerLoop.invokes.Add(new PlayerLoop.Timer { owner = this, method = methodName, at = Time.time + time });
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.Start(this, routine); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            return PlayerLoop.Start(this, (IEnumerator)PlayerLoop.Call(this, methodName, value));
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int resumeFrame;
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform m_Parent;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        /// <summary>Keeps the local position and scale; entering an active tree wakes the object.</summary>
        public Transform parent
        {
            get { return m_Parent; }
            set
            {
                SetParent(value);
                PlayerLoop.Awaken(gameObject);
            }
        }

        internal void SetParent(Transform value)
        {
            if (m_Parent != null) m_Parent.children.Remove(this);
            else PlayerLoop.roots.Remove(gameObject);
            m_Parent = value;
            if (value != null) value.children.Add(this);
            else if (!gameObject.destroyed) PlayerLoop.roots.Add(gameObject);
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>Finds a descendant by an "A/B/C" path, inactive ones included.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Transform FindChild(string path) { return Find(path); }

        public Vector3 lossyScale
        {
            get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 scale = lossyScale, d = point - position;
            return new Vector3(d.x / scale.x, d.y / scale.y, d.z / scale.z);
        }
    }
}
