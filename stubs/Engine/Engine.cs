// Stand-in for Unity's engine (UnityEngine): the player loop, messages, coroutines, Instantiate, scenes and
// Resources. Engine is the stand-in's host side: the start (example/) registers its scenes and assets here and
// runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<GameObject> s_PendingObjects = new List<GameObject>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> s_TimedDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static readonly Dictionary<Type, List<FieldInfo>> s_SerializedFields = new Dictionary<Type, List<FieldInfo>>();
        static int s_BatchDepth;
        static string s_PendingScene;
        static AsyncOperation s_PendingOperation;
        internal static string s_ActiveScene = string.Empty;

        /// <summary>
        /// A new start: every object (kept ones too) is destroyed, assets, scenes and input are dropped, game
        /// time goes back to 0 and PlayerPrefs are read again from their file at next use.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.transform.m_Parent == null)
                    DestroyNow(go);
            }
            foreach (GameObject go in s_Objects.ToArray())
                MarkDestroyed(go);
            foreach (Object asset in s_Assets.Values)
            {
                if (asset is GameObject prefab)
                    MarkDestroyed(prefab);
                asset.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_PendingObjects.Clear();
            s_Coroutines.Clear();
            s_DestroyQueue.Clear();
            s_TimedDestroys.Clear();
            s_Scenes.Clear();
            s_Assets.Clear();
            s_BatchDepth = 0;
            s_PendingScene = null;
            s_PendingOperation = null;
            s_ActiveScene = string.Empty;
            Time.time = 0;
            Time.frameCount = 0;
            Input.mousePosition = Vector3.zero;
            Input.SetTouches();
            PlayerPrefs.Unload();
        }

        public static void RegisterScene(string name, Action build) { s_Scenes[name] = build; }

        /// <summary>
        /// Resources.Load serves the asset under the path. A GameObject becomes a prefab: it and its children
        /// leave the scene and are never woken, updated or found.
        /// </summary>
        public static void RegisterAsset(string path, Object asset)
        {
            s_Assets[path] = asset;
            if (asset is GameObject prefab)
                MarkAsset(prefab);
        }

        static void MarkAsset(GameObject go)
        {
            go.m_IsAsset = true;
            go.m_Pending = false;
            s_Objects.Remove(go);
            s_PendingObjects.Remove(go);
            foreach (Transform child in go.transform.m_Children)
                MarkAsset(child.gameObject);
        }

        /// <summary>
        /// Objects made inside are woken only when it returns, once the whole hierarchy has its fields set.
        /// </summary>
        public static void Batch(Action build)
        {
            // Unity runs Awake as soon as a component is added. Here objects made inside a batch
            // wait, and only the outermost batch wakes them, because nested calls only change the
            // depth.
            s_BatchDepth++;
            try
            {
                build();
            }
            finally
            {
                s_BatchDepth--;
            }
            if (s_BatchDepth == 0)
            {
                List<GameObject> made = new List<GameObject>(s_PendingObjects);
                s_PendingObjects.Clear();
                Wake(made);
            }
        }

        public static void Step()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            // Unlike Unity, where FixedUpdate runs on its own fixed timestep zero or more times
            // per rendered frame, this Step sends FixedUpdate exactly once. A scene asked for
            // during one Step loads at the start of the next.
            if (s_PendingScene != null)
                LoadSceneNow();
            CallStart();
            Broadcast("FixedUpdate");
            CallStart();
            Broadcast("Update");
            RunCoroutines(false);
            Broadcast("LateUpdate");
            RunCoroutines(true);
            DestroyQueued();
        }

        public static void Run(float seconds)
        {
            float end = Time.time + seconds - Time.deltaTime / 2;
            while (Time.time < end)
                Step();
        }

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
            if (s_BatchDepth > 0 || go.m_Pending)
            {
                go.m_Pending = true;
                s_PendingObjects.Add(go);
            }
        }

        static void Wake(List<GameObject> made)
        {
            foreach (GameObject go in made)
                go.m_Pending = false;
            foreach (GameObject go in made)
            {
                if (!go.m_Destroyed && !go.m_IsAsset && go.activeInHierarchy)
                    WakeOwn(go);
            }
        }

        static void WakeOwn(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy || go.m_Destroyed)
                    return;
                if (c is MonoBehaviour behaviour && !behaviour.m_Destroyed)
                    WakeBehaviour(behaviour);
            }
        }

        internal static void WakeBehaviour(MonoBehaviour behaviour)
        {
            if (!behaviour.m_Awoken)
            {
                behaviour.m_Awoken = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.m_Enabled && !behaviour.m_OnEnableCalled && behaviour.gameObject.activeInHierarchy && !behaviour.m_Destroyed)
            {
                behaviour.m_OnEnableCalled = true;
                Send(behaviour, "OnEnable");
            }
        }

        /// <summary>
        /// The object has just become active in the hierarchy.
        /// </summary>
        internal static void Activate(GameObject go)
        {
            if (go.m_Pending || go.m_IsAsset || go.m_Destroyed || !go.activeInHierarchy)
                return;
            WakeOwn(go);
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf)
                    Activate(child.gameObject);
            }
        }

        /// <summary>
        /// The object has just left the active hierarchy: its scripts are disabled and its coroutines stop.
        /// </summary>
        internal static void Deactivate(GameObject go)
        {
            if (go.m_Pending || go.m_IsAsset)
                return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour behaviour)
                {
                    StopCoroutines(behaviour);
                    if (behaviour.m_OnEnableCalled)
                    {
                        behaviour.m_OnEnableCalled = false;
                        Send(behaviour, "OnDisable");
                    }
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf)
                    Deactivate(child.gameObject);
            }
        }

        internal static void EnabledChanged(MonoBehaviour behaviour)
        {
            GameObject go = behaviour.gameObject;
            if (!behaviour.m_Awoken || go.m_Pending || go.m_IsAsset || !go.activeInHierarchy)
                return;
            if (behaviour.m_Enabled && !behaviour.m_OnEnableCalled)
            {
                behaviour.m_OnEnableCalled = true;
                Send(behaviour, "OnEnable");
            }
            else if (!behaviour.m_Enabled && behaviour.m_OnEnableCalled)
            {
                behaviour.m_OnEnableCalled = false;
                Send(behaviour, "OnDisable");
            }
        }

        /// <summary>
        /// Calls a message found by name along the class chain, most derived first. An exception is logged and
        /// the frame goes on, as in Unity.
        /// </summary>
        internal static void Send(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = FindMessage(behaviour.GetType(), message);
            if (method == null)
                return;
            try
            {
                object result = method.Invoke(behaviour, null);
                if (result is IEnumerator routine)
                    StartCoroutine(behaviour, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static MethodInfo FindMessage(Type type, string message)
        {
            if (!s_Messages.TryGetValue(type, out var methods))
                s_Messages[type] = methods = new Dictionary<string, MethodInfo>();
            if (!methods.TryGetValue(message, out MethodInfo found))
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && found == null; t = t.BaseType)
                    found = t.GetMethod(message, flags, null, Type.EmptyTypes, null);
                methods[message] = found;
            }
            return found;
        }

        static IEnumerable<MonoBehaviour> LiveBehaviours()
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c is MonoBehaviour behaviour && !behaviour.m_Destroyed && !go.m_Destroyed && !go.m_Pending && behaviour.m_Awoken
                        && behaviour.isActiveAndEnabled)
                        yield return behaviour;
                }
            }
        }

        static void CallStart()
        {
            foreach (MonoBehaviour behaviour in LiveBehaviours())
            {
                if (!behaviour.m_Started && !behaviour.gameObject.m_DestroyPending && behaviour.isActiveAndEnabled)
                {
                    behaviour.m_Started = true;
                    Send(behaviour, "Start");
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour behaviour in LiveBehaviours())
            {
                if (behaviour.m_Started && behaviour.isActiveAndEnabled && !behaviour.m_Destroyed)
                    Send(behaviour, message);
            }
        }

        // --- Coroutines ---

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(owner);
            coroutine.m_Stack.Push(routine);
            s_Coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in s_Coroutines)
            {
                if (coroutine.m_Owner == owner)
                    coroutine.m_Done = true;
            }
        }

        /// <summary>
        /// Runs the coroutine to its next yield; a nested IEnumerator runs at once inside it.
        /// </summary>
        static void Advance(Coroutine coroutine)
        {
            while (true)
            {
                if (coroutine.m_Stack.Count == 0)
                {
                    coroutine.m_Done = true;
                    return;
                }
                IEnumerator top = coroutine.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    coroutine.m_Done = true;
                    return;
                }
                if (!more)
                {
                    coroutine.m_Stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    coroutine.m_Stack.Push(nested);
                    continue;
                }
                coroutine.m_Wait = current;
                coroutine.m_Frame = Time.frameCount;
                coroutine.m_EndOfFrame = current is WaitForEndOfFrame;
                if (current is WaitForSeconds wait)
                    coroutine.m_ResumeTime = Time.time + wait.m_Seconds;
                return;
            }
        }

        static bool Ready(Coroutine coroutine)
        {
            switch (coroutine.m_Wait)
            {
                case WaitForSeconds _:
                    return Time.frameCount > coroutine.m_Frame && Time.time >= coroutine.m_ResumeTime - 1e-4f;
                case Coroutine other:
                    return other.m_Done;
                case AsyncOperation operation:
                    return operation.isDone;
                default:
                    return Time.frameCount > coroutine.m_Frame;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine coroutine in s_Coroutines.ToArray())
            {
                if (coroutine.m_Done)
                    continue;
                MonoBehaviour owner = coroutine.m_Owner;
                if (owner.m_Destroyed || !owner.gameObject.activeInHierarchy)
                {
                    coroutine.m_Done = true;
                    continue;
                }
                if (coroutine.m_EndOfFrame != endOfFrame || (!endOfFrame && !Ready(coroutine)))
                    continue;
                coroutine.m_EndOfFrame = false;
                Advance(coroutine);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // --- Destroy ---

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.m_Destroyed)
                return;
            if (t > 0)
            {
                s_TimedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
                return;
            }
            if (obj is GameObject go)
                go.m_DestroyPending = true;
            s_DestroyQueue.Add(obj);
        }

        static void DestroyQueued()
        {
            foreach (var timed in s_TimedDestroys.ToArray())
            {
                if (Time.time >= timed.Value - 1e-4f)
                {
                    s_TimedDestroys.Remove(timed);
                    s_DestroyQueue.Add(timed.Key);
                }
            }
            while (s_DestroyQueue.Count > 0)
            {
                Object obj = s_DestroyQueue[0];
                s_DestroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
                return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                    Deactivate(go);
                SendOnDestroy(go);
                if (go.transform.m_Parent != null)
                    go.transform.m_Parent.m_Children.Remove(go.transform);
                MarkDestroyed(go);
            }
            else if (obj is Component component && !(obj is Transform))
            {
                if (component is MonoBehaviour behaviour)
                {
                    StopCoroutines(behaviour);
                    if (behaviour.m_OnEnableCalled)
                    {
                        behaviour.m_OnEnableCalled = false;
                        Send(behaviour, "OnDisable");
                    }
                    if (behaviour.m_Awoken)
                        Send(behaviour, "OnDestroy");
                }
                component.gameObject.m_Components.Remove(component);
                component.m_Destroyed = true;
            }
            else
            {
                // A Transform passed to Destroy ends up here and is only marked destroyed, whereas
                // Unity refuses to destroy a Transform and logs an error.
                obj.m_Destroyed = true;
            }
        }

        static void SendOnDestroy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour behaviour && behaviour.m_Awoken)
                {
                    StopCoroutines(behaviour);
                    Send(behaviour, "OnDestroy");
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                SendOnDestroy(child.gameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            s_Objects.Remove(go);
            foreach (Component c in go.m_Components)
                c.m_Destroyed = true;
            foreach (Transform child in go.transform.m_Children)
                MarkDestroyed(child.gameObject);
        }

        // --- Scenes ---

        internal static AsyncOperation LoadScene(string name)
        {
            s_PendingScene = name;
            s_PendingOperation = new AsyncOperation();
            return s_PendingOperation;
        }

        /// <summary>
        /// Roots not kept are destroyed, then the builder registered for the scene runs.
        /// </summary>
        static void LoadSceneNow()
        {
            string name = s_PendingScene;
            AsyncOperation operation = s_PendingOperation;
            s_PendingScene = null;
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.transform.m_Parent == null && !go.m_Kept && !go.m_Destroyed)
                    DestroyNow(go);
            }
            s_ActiveScene = name;
            if (s_Scenes.TryGetValue(name, out Action build))
                Batch(build);
            else
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            operation.isDone = true;
        }

        // --- Instantiate ---

        /// <summary>
        /// Clones the hierarchy with its serialized field values, points references into the original hierarchy
        /// at their clones, names the root "NAME(Clone)", then wakes it.
        /// </summary>
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var made = new List<GameObject>();
            GameObject root = CloneHierarchy(source, map, made);
            foreach (var pair in map)
            {
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map);
            }
            root.name = source.name + "(Clone)";
            if (parent != null)
            {
                root.transform.m_Parent = parent;
                parent.m_Children.Add(root.transform);
                if (worldPositionStays)
                    root.transform.position = source.transform.position;
            }
            if (s_BatchDepth == 0)
            {
                foreach (GameObject go in made)
                    s_PendingObjects.Remove(go);
                Wake(made);
            }
            return map[original];
        }

        static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map, List<GameObject> made)
        {
            var go = new GameObject(source.name, source.transform is RectTransform);
            made.Add(go);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.hideFlags = source.hideFlags;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform)
                    continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject childCopy = CloneHierarchy(child.gameObject, map, made);
                childCopy.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(childCopy.transform);
            }
            return go;
        }

        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in SerializedFields(source.GetType()))
                field.SetValue(target, CopyValue(field.GetValue(source), map));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out Object clone) ? clone : obj;
                case string _:
                case ValueType _:
                    return value;
                case Array array:
                    Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list:
                    var listCopy = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list)
                        listCopy.Add(CopyValue(item, map));
                    return listCopy;
                case Events.UnityEventBase unityEvent:
                    return unityEvent.CloneFor(map);
                default:
                    object copy = Activator.CreateInstance(value.GetType(), true);
                    CopyFields(value, copy, map);
                    return copy;
            }
        }

        /// <summary>
        /// Fields Unity would serialize: public or [SerializeField], not static, readonly or [NonSerialized], of a
        /// type it can keep.
        /// </summary>
        static List<FieldInfo> SerializedFields(Type type)
        {
            if (s_SerializedFields.TryGetValue(type, out var fields))
                return fields;
            fields = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(flags))
                {
                    if (!field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false) && (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                        && Keepable(field.FieldType))
                        fields.Add(field);
                }
            }
            s_SerializedFields[type] = fields;
            return fields;
        }

        static bool Keepable(Type type)
        {
            if (type.IsArray)
                return Keepable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return Keepable(type.GetGenericArguments()[0]);
            return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || typeof(Events.UnityEventBase).IsAssignableFrom(type)
                || (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type));
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal object m_Wait;
        internal int m_Frame;
        internal float m_ResumeTime;
        internal bool m_EndOfFrame;

        internal Coroutine(MonoBehaviour owner) { m_Owner = owner; }
    }

    /// <summary>
    /// Unlike Unity's AsyncOperation, this has only isDone, with no progress, priority or
    /// allowSceneActivation, and a scene load finishes within the next Step.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>
        /// The asset the start registered under the path (a prefab root's component when T is a component), or null.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (!Engine.s_Assets.TryGetValue(path, out Object asset))
                return null;
            if (asset is T found)
                return found;
            if (asset is GameObject prefab && typeof(Component).IsAssignableFrom(typeof(T)))
                return prefab.GetComponent<T>();
            return null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only the name is carried, unlike Unity's Scene, which also has a build index, path and load
    /// state.
    /// </summary>
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.LoadScene(sceneName); }
        public static Scene GetActiveScene() { return new Scene { name = Engine.s_ActiveScene }; }
    }
}
