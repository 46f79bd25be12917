// Stand-in for the Unity engine: objects, components, behaviours and the transform hierarchy.
// Only what the game, example/ and the tests call; no rendering, physics engine or serialization.
// LookAt turns nothing: nothing reads the rotation it would give.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// Only this bool conversion treats a destroyed object as missing: == and != are not
        /// overloaded, so a destroyed object compares unequal to null, unlike Unity. m_Destroyed is
        /// set only on GameObjects, so a component of a destroyed GameObject still converts to
        /// true, where Unity treats it as destroyed.
        /// </summary>
        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.m_Destroyed;
        }

        /// <summary>Copies a GameObject with its children and components (see Engine.Clone).</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be copied: any other Object throws InvalidCastException,
            // whereas Unity also instantiates components and ScriptableObjects.
            return (T)(Object)Engine.Clone((GameObject)(Object)original);
        }

        /// <summary>The components of that type on objects active in the scene.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.s_All.Where(o => o.activeInHierarchy).SelectMany(o => o.m_Components.OfType<T>()).ToArray();
        }

        /// <summary>Takes effect at the end of the frame, as in Unity.</summary>
        public static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null))
                Engine.s_ToDestroy.Add(obj);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T { name = typeof(T).Name };
        }
    }

    public sealed class GameObject : Object
    {
        internal static List<GameObject> s_All = new List<GameObject>();

        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Active = true;

        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            // Every GameObject gets a RectTransform here; in Unity only UI objects have one, and
            // others a plain Transform.
            transform = new RectTransform { gameObject = this };
            m_Components.Add(transform);
            s_All.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf
        {
            get { return m_Active; }
        }

        public bool activeInHierarchy
        {
            get { return m_Active && !m_Destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            m_Active = value;
            Engine.OnActiveChanged(this, wasActive);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(required.m_Type) == null)
                    AddComponent(required.m_Type);
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            m_Components.Add(component);
            if (activeInHierarchy && component is MonoBehaviour behaviour)
                Engine.Activate(new[] { behaviour });
            return component;
        }

        public Component GetComponent(Type type)
        {
            return m_Components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T GetComponent<T>()
        {
            return m_Components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        /// <summary>Depth first, this object first; only objects active in the hierarchy unless asked.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            if (includeInactive || activeInHierarchy)
            {
                found.AddRange(m_Components.OfType<T>());
                foreach (Transform child in transform)
                    found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            }
            return found.ToArray();
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        /// <summary>The first active object of that name; a path such as "Row0/Image" walks down from it.</summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Split(new[] { '/' }, 2);
            foreach (GameObject obj in s_All.ToList())
            {
                if (obj.name != path[0] || !obj.activeInHierarchy)
                    continue;
                Transform found = path.Length == 1 ? obj.transform : obj.transform.Find(path[1]);
                if (found != null && found.gameObject.activeInHierarchy)
                    return found.gameObject;
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: setting it sends no OnEnable or OnDisable, which Unity's enabled property
        /// does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Enabled, m_Started;
        internal List<Coroutine> m_Coroutines = new List<Coroutine>();

        /// <summary>Runs the first step at once; does nothing on an inactive object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine);
            m_Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine coroutine in m_Coroutines.Where(c => c.m_Root == routine).ToList())
                coroutine.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in m_Coroutines.ToList())
                coroutine.Stop();
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 eulerAngles;
        public Vector3 localScale = Vector3.one;

        /// <summary>The parent's position plus the local one: rotation and scale are not applied.</summary>
        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        public Transform parent
        {
            get { return m_Parent; }
        }

        public Transform root
        {
            get { return m_Parent == null ? this : m_Parent.root; }
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        /// <summary>A child by name, or a path of names; inactive children are found too.</summary>
        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                current = current.m_Children.FirstOrDefault(c => c.name == part);
                if (current == null)
                    return null;
            }
            return current;
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 world = position;
            if (m_Parent != null)
                m_Parent.m_Children.Remove(this);
            m_Parent = parent;
            if (parent != null)
                parent.m_Children.Add(this);
            if (worldPositionStays)
                position = world;
            Engine.OnActiveChanged(gameObject, wasActive);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            // Unity composes the rotation with the current one in local space; here the angles are
            // simply added to eulerAngles.
            eulerAngles += axis * angle;
        }

        public void Rotate(Vector3 eulers)
        {
            eulerAngles += eulers;
        }

        public void LookAt(Transform target) { }

        public IEnumerator GetEnumerator()
        {
            return m_Children.ToList().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type;

        public RequireComponent(Type type)
        {
            m_Type = type;
        }
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height = 8) { }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class HideInInspector : Attribute { }
}
