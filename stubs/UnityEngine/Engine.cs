// Stand-in for the Unity engine: the player's frame loop, the MonoBehaviour life cycle, coroutines,
// game time, Instantiate and Destroy. Engine is the host's side (example/ and the tests run frames
// through it); the rest is Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Real seconds that one frame lasts.</summary>
        public const float FrameTime = 1f / 60f;

        internal static double s_Time;
        internal static int s_Frame;
        internal static List<Object> s_ToDestroy = new List<Object>();

        public static bool QuitRequested { get; internal set; }

        /// <summary>One frame: Start where due, Update, coroutines, then the destroys of the frame.</summary>
        public static void Frame()
        {
            s_Frame++;
            // deltaTime is always FrameTime times timeScale; in Unity it is the measured length of
            // the last frame.
            Time.deltaTime = FrameTime * Time.timeScale;
            s_Time += (double)FrameTime * Time.timeScale;

            foreach (MonoBehaviour behaviour in Behaviours(true).Where(b => !b.m_Started))
            {
                behaviour.m_Started = true;
                if (Call(behaviour, "Start") is IEnumerator routine)
                    behaviour.StartCoroutine(routine);
            }
            // Only Update is sent here: LateUpdate and FixedUpdate, which Unity also calls, are
            // never called.
            foreach (MonoBehaviour behaviour in Behaviours(true).Where(b => b.m_Started))
                if (behaviour.gameObject.activeInHierarchy && behaviour.enabled)
                    Call(behaviour, "Update");
            foreach (MonoBehaviour behaviour in Behaviours(false))
                foreach (Coroutine coroutine in behaviour.m_Coroutines.ToList())
                    if (coroutine.Ready())
                        coroutine.Step();

            foreach (Object obj in s_ToDestroy.ToList())
                if (obj is GameObject gameObject && !gameObject.m_Destroyed)
                {
                    bool wasActive = gameObject.activeInHierarchy;
                    foreach (Transform t in gameObject.GetComponentsInChildren<Transform>(true))
                    {
                        t.gameObject.m_Destroyed = true;
                        GameObject.s_All.Remove(t.gameObject);
                    }
                    gameObject.transform.m_Parent?.m_Children.Remove(gameObject.transform);
                    gameObject.transform.m_Parent = null;
                    OnActiveChanged(gameObject, wasActive);
                }
            s_ToDestroy.Clear();
            Input.s_MouseDown = false;
            Input.s_KeyDown = KeyCode.None;
        }

        /// <summary>Frames for that many real seconds; stops early when the game quits.</summary>
        public static void Run(double seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime) && !QuitRequested; i++)
                Frame();
        }

        static List<MonoBehaviour> Behaviours(bool activeAndEnabled)
        {
            return GameObject.s_All.ToList().SelectMany(o => o.m_Components.OfType<MonoBehaviour>())
                .Where(b => !activeAndEnabled || (b.gameObject.activeInHierarchy && b.enabled)).ToList();
        }

        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls a message such as Awake or Update; an exception is logged, as Unity does.</summary>
        static object Call(MonoBehaviour behaviour, string message)
        {
            Type type = behaviour.GetType();
            if (!s_Methods.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                s_Methods[(type, message)] = method;
            }
            try
            {
                return method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void OnActiveChanged(GameObject obj, bool wasActive)
        {
            bool isActive = obj.activeInHierarchy;
            if (!wasActive && isActive)
                Activate(obj.GetComponentsInChildren<MonoBehaviour>());
            else if (wasActive && !isActive)
                foreach (MonoBehaviour behaviour in obj.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    // Unity sends OnDisable to each behaviour that was enabled; this stub only
                    // marks it disabled and stops its coroutines.
                    behaviour.m_Enabled = false;
                    behaviour.StopAllCoroutines();
                }
        }

        /// <summary>Awake for each behaviour that newly became active, then OnEnable for each.</summary>
        internal static void Activate(IList<MonoBehaviour> behaviours)
        {
            foreach (MonoBehaviour behaviour in behaviours)
                if (!behaviour.m_Awoken && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.m_Awoken = true;
                    Call(behaviour, "Awake");
                }
            foreach (MonoBehaviour behaviour in behaviours)
                if (!behaviour.m_Enabled && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.m_Enabled = true;
                    Call(behaviour, "OnEnable");
                }
        }

        /// <summary>
        /// Instantiate: the copy of a GameObject with its children and components. References that point
        /// inside the original point inside the copy; assets are shared; listeners are not copied.
        /// </summary>
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, map);
            copy.name = original.name + "(Clone)";
            // Every instance field is copied, private ones too, and lists and other values that
            // are not Unity Objects are shared with the original; Unity copies only serialized
            // fields and gives the copy its own lists. The walk stops below MonoBehaviour, so
            // Behaviour.enabled is not copied and each copied behaviour starts enabled, whereas
            // Unity keeps the original's state.
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                for (Type t = pair.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!typeof(Events.UnityEventBase).IsAssignableFrom(field.FieldType) && !typeof(Delegate).IsAssignableFrom(field.FieldType))
                            field.SetValue(pair.Value, MapReference(field.GetValue(pair.Key), map));
            OnActiveChanged(copy, false);
            return copy;
        }

        static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, m_Active = original.m_Active };
            map[original] = copy;
            map[original.transform] = copy.transform;
            RectTransform from = (RectTransform)original.transform, to = (RectTransform)copy.transform;
            to.localPosition = from.localPosition;
            to.eulerAngles = from.eulerAngles;
            to.localScale = from.localScale;
            to.sizeDelta = from.sizeDelta;
            foreach (Component component in original.m_Components.Where(c => !(c is Transform)))
            {
                Component made = (Component)Activator.CreateInstance(component.GetType());
                made.gameObject = copy;
                copy.m_Components.Add(made);
                map[component] = made;
            }
            foreach (Transform child in original.transform)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.m_Parent = copy.transform;
                copy.transform.m_Children.Add(childCopy.transform);
            }
            return copy;
        }

        static object MapReference(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj)
                return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            if (value is Array array && !array.GetType().GetElementType().IsValueType)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(MapReference(array.GetValue(i), map), i);
                return copy;
            }
            return value;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>
    /// A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested) and what it waits
    /// for. null and WaitForEndOfFrame resume on the next frame; WaitForSeconds counts scaled game time.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly IEnumerator m_Root;
        readonly MonoBehaviour m_Owner;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        int m_ResumeFrame;
        double m_ResumeTime;
        Coroutine m_WaitFor;
        bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Root = routine;
            m_Stack.Push(routine);
        }

        internal bool Ready()
        {
            return !m_Done && Engine.s_Frame >= m_ResumeFrame && Engine.s_Time >= m_ResumeTime && (m_WaitFor == null || m_WaitFor.m_Done);
        }

        internal void Stop()
        {
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
        }

        internal void Step()
        {
            m_WaitFor = null;
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (m_Done)
                    return;
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0)
                        Stop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                // Unity resumes a WaitForEndOfFrame at the end of the same frame, not on the next
                // one as here.
                m_ResumeFrame = Engine.s_Frame + 1;
                m_ResumeTime = current is WaitForSeconds wait ? Engine.s_Time + wait.m_Seconds : 0;
                m_WaitFor = current as Coroutine;
                return;
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;

        public static float deltaTime { get; internal set; }

        /// <summary>Scaled game time since the start, kept in double inside.</summary>
        public static float time
        {
            get { return (float)Engine.s_Time; }
        }
    }
}
