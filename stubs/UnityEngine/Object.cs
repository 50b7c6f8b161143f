// Stand-in for UnityEngine's object model (Object, GameObject, Component, Transform, MonoBehaviour, coroutines, attributes).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int iNextInstanceId;
        readonly int iInstanceId = ++iNextInstanceId;
        internal bool bDestroyed;
        string strName = "";

        public int GetInstanceID()
        {
            return iInstanceId;
        }

        public virtual string name
        {
            get { return strName; }
            set { strName = value; }
        }

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.bDestroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (!a || !b)
                return !a && !b;

            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object obj ? this == obj : other == null && !this;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name;
        }

        public static Object Instantiate(Object original)
        {
            return Engine.Clone(original, null);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Engine.Clone(original, parent);
        }

        public static void Destroy(Object obj)
        {
            Engine.DestroyLater(obj, 0f);
        }

        public static void Destroy(Object obj, float fDelay)
        {
            Engine.DestroyLater(obj, fDelay);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> listComponents = new List<Component>();
        internal bool bActiveSelf = true;
        internal bool bPrefab;
        public int layer;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Transform t = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            t.go = this;
            listComponents.Add(t);
            Engine.listObjects.Add(this);
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                    AddComponent(type);
            }
        }

        public Transform transform { get { return (Transform)listComponents[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return bActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                Transform t = transform;
                while (t.parent != null)
                {
                    if (!t.go.bActiveSelf)
                        return false;
                    t = t.parent;
                }
                return t.go.bActiveSelf && !t.go.bPrefab && !bDestroyed;
            }
        }

        internal bool bActiveIgnoringPrefab
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (!t.go.bActiveSelf)
                        return false;
                }
                return true;
            }
        }

        public void SetActive(bool bValue)
        {
            bActiveSelf = bValue;
            Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            listComponents.Add(c);
            Engine.Wake(this);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in listComponents)
            {
                if (c is T t && !c.bDestroyed)
                    return t;
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in listComponents)
            {
                if (c is T t && !c.bDestroyed)
                    list.Add(t);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>();
            CollectInChildren(transform, list);
            return list.ToArray();
        }

        static void CollectInChildren<T>(Transform t, List<T> list)
        {
            if (!t.go.bActiveIgnoringPrefab)
                return;

            list.AddRange(t.go.GetComponents<T>());
            foreach (Transform child in t.listChildren)
                CollectInChildren(child, list);
        }

        /// <summary>
        /// Inactive objects are searched too here. Unity's GetComponentInParent by default skips
        /// components on inactive GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.go.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public static GameObject Find(string strName)
        {
            foreach (GameObject go in Engine.listObjects)
            {
                if (go.name == strName && go.activeInHierarchy)
                    return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool bAwoken;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> listChildren = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public void SetParent(Transform newParent)
        {
            Vector3 vPos = position;
            Quaternion qRot = rotation;
            if (parentTransform != null)
                parentTransform.listChildren.Remove(this);

            parentTransform = newParent;
            if (newParent != null)
                newParent.listChildren.Add(this);

            // Only position and rotation are kept in world space here. Unity's SetParent also
            // adjusts localScale to keep the world scale.
            position = vPos;
            rotation = qRot;
            Engine.Wake(go);
        }

        public Vector3 position
        {
            // Parent scale is left out here. In Unity a parent's scale also multiplies the child's
            // local position.
            get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
            set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 up { get { return rotation * Vector3.up; } }
    }

    public class RectTransform : Transform
    {
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool bStarted;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int iResumeFrame;
        internal float fResumeTime;
    }

    public sealed class WaitForSeconds
    {
        internal float fSeconds;

        public WaitForSeconds(float fSeconds)
        {
            this.fSeconds = fSeconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string strHeader)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string strTooltip)
        {
        }
    }
}
