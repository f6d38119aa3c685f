// Stand-in for the Unity engine (UnityEngine.dll): objects, components and their messages. Unity does
// not run on these machines; this holds what the game sets and runs its MonoBehaviours through the
// host's frame loop (Host.cs). Only the members that the game's code calls are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Members of a destroyed object can still be read in this stub, for example name through
        /// its GameObject. Unity throws a MissingReferenceException when engine members of a
        /// destroyed object are used.
        /// </summary>
        internal bool Destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.Destroyed, bNull = b is null || b.Destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && Destroyed;

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, true);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        /// <summary>Clones the GameObject hierarchy with its components; fields that point inside the
        /// original point at the clone's parts. Awake and OnEnable run on the clone.</summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                // Any other object is a shallow MemberwiseClone here, so its lists and referenced
                // objects are shared with the original. Unity copies the serialized fields of such
                // an asset, for example a ScriptableObject, into a separate clone.
                var copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = null;
            Host.Adopt(Host.Collect(() => clone = CloneTree(sourceGo, map)));
            clone.name = sourceGo.name + "(Clone)";
            if (parent != null)
            {
                clone.transform.SetParent(parent, false);
                if (worldPositionStays)
                {
                    clone.transform.position = sourceGo.transform.position;
                    clone.transform.rotation = sourceGo.transform.rotation;
                }
            }
            if (!Host.Building) Host.Awaken(clone);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? typeof(RectTransform) : null);
            go.ActiveSelf = source.ActiveSelf;
            go.layer = source.layer;
            map[source] = go;
            map[source.transform] = go.transform;
            CopyFields(source.transform, go.transform, map);
            foreach (var component in source.Components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.gameObject = go;
                go.Components.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform)
            {
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            }
            foreach (var component in source.Components.Skip(1))
            {
                CopyFields(component, (Component)map[component], map);
            }
            return go;
        }

        /// <summary>Copies what Unity serializes: public and [SerializeField] fields of game types, all
        /// fields of the engine's own types but their place in the hierarchy.</summary>
        private static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            for (var type = source.GetType(); type != typeof(Component); type = type.BaseType)
            {
                var engine = type.Assembly == typeof(Object).Assembly;
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var skip = engine ? field.Name == "_parent" || field.Name == "Children" || field.Name == "Awoken" || field.Name == "Started"
                        : !field.IsPublic && field.GetCustomAttribute<SerializeField>() == null || field.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(field.FieldType);
                    if (skip)
                    {
                        continue;
                    }
                    field.SetValue(target, Remap(field.GetValue(source), map));
                }
            }
        }

        /// <summary>Objects inside the original map to the clone's parts; lists are copied; an event's
        /// listeners and an animator's parameters are not serialized, so the clone starts with its own.</summary>
        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            // Every UnityEvent on the clone starts with no listeners in this stub. Unity copies
            // the persistent listeners set in the Inspector and drops only those added at run
            // time.
            if (value is Events.UnityEvent || value is IDictionary) return Activator.CreateInstance(value.GetType());
            if (value is Object o)
            {
                return map.TryGetValue(o, out var mapped) ? mapped : o;
            }
            if (value is IList list && (value.GetType().IsArray || value.GetType().IsGenericType))
            {
                var copy = value.GetType().IsArray ? (IList)Array.CreateInstance(value.GetType().GetElementType(), list.Count) : (IList)Activator.CreateInstance(value.GetType());
                for (var i = 0; i < list.Count; i++)
                {
                    if (copy.IsFixedSize) copy[i] = Remap(list[i], map); else copy.Add(Remap(list[i], map));
                }
                return copy;
            }
            // Other reference values, such as instances of plain [Serializable] classes, are
            // shared between the original and the clone here. Unity gives the clone its own deep
            // copy of them.
            return value;
        }

        /// <summary>
        /// This stub destroys the object at once: it sends OnDisable and OnDestroy now, removes the
        /// component and marks it Destroyed before returning. Unity defers the destruction until
        /// the end of the current frame, so in Unity the object stays usable for the rest of that
        /// frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                Host.Deactivate(go, true);
                go.transform.SetParent(null, false);
            }
            else if (obj is Component component)
            {
                if (component is Behaviour behaviour && behaviour.isActiveAndEnabled && behaviour.Awoken)
                {
                    behaviour.Send("OnDisable");
                }
                if (component is MonoBehaviour mono && mono.Awoken)
                {
                    mono.Send("OnDestroy");
                }
                component.gameObject.Components.Remove(component);
            }
            obj.Destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // This stub marks the root of the target's hierarchy to be kept, even when the target
            // is a child. Unity only applies DontDestroyOnLoad to root GameObjects, or components
            // on them, and logs a warning otherwise.
            var go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.KeepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Host.Live.Where(go => go.activeInHierarchy).SelectMany(go => go.Components).OfType<T>().FirstOrDefault();
        }

        public override string ToString() => name;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool ActiveSelf = true;
        internal bool KeepOnLoad;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            var rect = components != null && components.Contains(typeof(RectTransform));
            Components.Add(rect ? new RectTransform { gameObject = this } : new Transform { gameObject = this });
            Host.Register(this);
            foreach (var type in components ?? new Type[0])
            {
                if (type != null && type != typeof(RectTransform) && type != typeof(Transform)) AddComponent(type);
            }
        }

        public Transform transform => (Transform)Components[0];

        public int layer { get; set; }

        public bool activeSelf => ActiveSelf;

        public bool activeInHierarchy => !Destroyed && ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (ActiveSelf == value)
            {
                return;
            }
            var was = activeInHierarchy;
            ActiveSelf = value;
            if (was != activeInHierarchy)
            {
                if (value) Host.Awaken(this); else Host.Deactivate(this, false);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            Components.Add(component);
            if (activeInHierarchy && !Host.Building)
            {
                Host.Awaken(component);
            }
            return component;
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return transform.SelfAndDescendants().Where(t => includeInactive || t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.Components.OfType<T>()).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;
        internal bool Awoken;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (Awoken && gameObject.activeInHierarchy) Send(value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => _enabled && !Destroyed && gameObject.activeInHierarchy;

        private static readonly Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Runs a message method by name, private ones too, as Unity does.</summary>
        internal void Send(string message, params object[] args)
        {
            if (!(this is MonoBehaviour))
            {
                return;
            }
            var key = (GetType(), message);
            if (!Messages.TryGetValue(key, out var method))
            {
                for (var type = GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                Messages[key] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Started;

        public Coroutine StartCoroutine(IEnumerator routine) => Host.Start(this, routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.Done = true;
        }

        public void StopAllCoroutines() => Host.StopAll(this);
    }

    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        internal readonly List<Transform> Children = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public Transform root => _parent == null ? this : _parent.root;

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 position = this.position, scale = lossyScale;
            var rotation = this.rotation;
            if (_parent != null) _parent.Children.Remove(this);
            _parent = parent;
            if (parent != null) parent.Children.Add(this);
            if (worldPositionStays)
            {
                this.position = position;
                this.rotation = rotation;
                var parentScale = parent == null ? Vector3.one : parent.lossyScale;
                localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
            }
        }

        internal Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.rotation * Vector3.Scale(_parent.lossyScale, localPosition) + _parent.position; }
            set
            {
                if (_parent == null) { localPosition = value; return; }
                var local = Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
                var scale = _parent.lossyScale;
                localPosition = new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
            }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);

        /// <summary>
        /// This stub only matches a direct child whose name is exactly equal to the argument.
        /// Unity's Find, which FindChild maps to, also accepts a path such as "a/b" to reach deeper
        /// descendants.
        /// </summary>
        public Transform FindChild(string name) => Children.FirstOrDefault(c => c.gameObject.name == name);

        internal IEnumerable<Transform> SelfAndDescendants() => new[] { this }.Concat(Children.SelectMany(c => c.SelfAndDescendants()));

        /// <summary>
        /// This stub enumerates a snapshot of the children, so a loop may reparent or destroy them
        /// without skipping any. Unity's enumerator walks the live child list by index instead.
        /// </summary>
        public IEnumerator GetEnumerator() => Children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// anchoredPosition is a plain field in this stub and has no effect on position or
        /// localPosition. In Unity, setting it moves the RectTransform relative to its anchors.
        /// </summary>
        public Vector2 anchoredPosition;
    }

    public class Coroutine
    {
        internal MonoBehaviour Owner;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Waiting;
        internal float WaitUntil;
        internal int SteppedFrame;
        internal bool Done;
    }

    public class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }
}
