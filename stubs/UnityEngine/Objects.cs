// Stand-in for Unity's object model: UnityEngine.Object (Instantiate, Destroy, destroyed objects
// equal to null), GameObject, Component, Transform (every one a RectTransform), MonoBehaviour with
// Invoke and coroutines, Coroutine, WaitForSeconds and WaitForEndOfFrame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        // A copy of a GameObject with its children and components, of a component's whole object
        // (giving back the copy's component), or of an asset such as a Sprite.
        public static T Instantiate<T>(T original) where T : Object
        {
            if ((object)original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject from = original as GameObject;
            if (original is Component part)
            {
                from = part.gameObject;
            }
            if ((object)from == null)
            {
                Object asset = (Object)original.MemberwiseClone();
                asset.destroyed = false;
                asset.name = original.name + "(Clone)";
                return (T)asset;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy;
            Engine.holdAwake++;
            try
            {
                copy = Cloner.CopyTree(from, null, map);
                Cloner.CopyFields(map);
            }
            finally
            {
                Engine.holdAwake--;
            }
            copy.name = from.name + "(Clone)";
            copy.transform.localPosition = from.transform.position;
            Engine.Roots.Add(copy);
            Engine.Wake(copy);
            return (T)map[original];
        }

        // Removed at the end of the frame.
        public static void Destroy(Object obj)
        {
            if ((object)obj != null)
            {
                Engine.DestroyLater(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if ((object)obj != null)
            {
                Engine.DestroyNow(obj);
            }
        }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool self = true;

        // A new object is a root of the current scene.
        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool root)
        {
            this.name = name;
            transform = new RectTransform();
            Attach(transform);
            if (root)
            {
                Engine.Roots.Add(this);
            }
        }

        public Transform transform { get; }

        // An object is its own gameObject.
        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return self; }
        }

        // Unity's old name for the object's own switch.
        public bool active
        {
            get { return self; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.parentTransform;
                return self && ((object)parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        // Showing an object wakes what has not woken yet; hiding it stops its coroutines.
        public void SetActive(bool value)
        {
            if (self == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            self = value;
            ActivityChanged(was);
        }

        internal void ActivityChanged(bool was)
        {
            bool now = activeInHierarchy;
            if (was && !now)
            {
                Engine.Deactivated(this);
            }
            else if (!was && now)
            {
                Engine.Wake(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T), true);
            Attach(c);
            Engine.Wake(this);
            return c;
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                Engine.behaviours.Add(b);
            }
        }

        // The first component that is a T, base types included.
        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        // An active object by name, or by a path from a root such as "Canvas/Panel".
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject root in Engine.Roots)
            {
                GameObject found = parts.Length > 1 ? FindPath(root, parts) : FindName(root, name);
                if ((object)found != null)
                {
                    return found;
                }
            }
            return null;
        }

        static GameObject FindName(GameObject go, string name)
        {
            if (!go.self || go.destroyed)
            {
                return null;
            }
            if (go.name == name)
            {
                return go;
            }
            foreach (Transform child in go.transform.children)
            {
                GameObject found = FindName(child.gameObject, name);
                if ((object)found != null)
                {
                    return found;
                }
            }
            return null;
        }

        static GameObject FindPath(GameObject root, string[] parts)
        {
            if (!root.self || root.name != parts[0])
            {
                return null;
            }
            Transform at = root.transform;
            for (int i = 1; i < parts.Length && (object)at != null; i++)
            {
                at = at.children.Find(t => t.gameObject.self && t.name == parts[i]);
            }
            return (object)at == null ? null : at.gameObject;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return (object)owner == null ? null : owner.transform; }
        }

        // A component goes by its object's name.
        public override string name
        {
            get { return (object)owner == null ? base.name : owner.name; }
            set
            {
                if ((object)owner == null)
                {
                    base.name = value;
                }
                else
                {
                    owner.name = value;
                }
            }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
        }

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        // World position: the parents' positions and scales applied (nothing here rotates).
        public Vector3 position
        {
            get
            {
                if ((object)parentTransform == null)
                {
                    return localPosition;
                }
                Vector3 at = parentTransform.position;
                Vector3 scale = parentTransform.LossyScale();
                Vector3 local = localPosition;
                return new Vector3(at.x + local.x * scale.x, at.y + local.y * scale.y, at.z + local.z * scale.z);
            }
            set
            {
                if ((object)parentTransform == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 at = parentTransform.position;
                Vector3 scale = parentTransform.LossyScale();
                localPosition = new Vector3(Divide(value.x - at.x, scale.x), Divide(value.y - at.y, scale.y), Divide(value.z - at.z, scale.z));
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // A child by name, or a path of names such as "upBtn/Text", whether active or not.
        public Transform Find(string path)
        {
            Transform at = this;
            foreach (string part in path.Split('/'))
            {
                at = at.children.Find(t => t.name == part);
                if ((object)at == null)
                {
                    return null;
                }
            }
            return at;
        }

        // Moves under a new parent (or to the scene's roots), keeping the place and size on screen.
        public void SetParent(Transform parent)
        {
            if (ReferenceEquals(parent, parentTransform))
            {
                return;
            }
            bool was = gameObject.activeInHierarchy;
            Vector3 world = position;
            Vector3 scale = LossyScale();
            Detach();
            parentTransform = parent;
            if ((object)parent == null)
            {
                Engine.Roots.Add(gameObject);
            }
            else
            {
                parent.children.Add(this);
            }
            position = world;
            Vector3 parentScale = (object)parent == null ? new Vector3(1, 1, 1) : parent.LossyScale();
            localScale = new Vector3(Divide(scale.x, parentScale.x), Divide(scale.y, parentScale.y), Divide(scale.z, parentScale.z));
            gameObject.ActivityChanged(was);
        }

        public void SetAsLastSibling()
        {
            List<Transform> siblings = (object)parentTransform == null ? null : parentTransform.children;
            if (siblings != null)
            {
                siblings.Remove(this);
                siblings.Add(this);
            }
            else if (Engine.Roots.Remove(gameObject))
            {
                Engine.Roots.Add(gameObject);
            }
        }

        internal void Detach()
        {
            if ((object)parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform = null;
            }
            else
            {
                Engine.Roots.Remove(gameObject);
            }
        }

        internal Vector3 LossyScale()
        {
            Vector3 s = localScale;
            if ((object)parentTransform == null)
            {
                return s;
            }
            Vector3 p = parentTransform.LossyScale();
            return new Vector3(s.x * p.x, s.y * p.y, s.z * p.z);
        }

        internal virtual void CopyTo(Transform to)
        {
            to.localPosition = localPosition;
            to.localScale = localScale;
        }

        static float Divide(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }
    }

    // Every Transform here is a RectTransform; its pivot sits in the middle of its rect.
    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta;
                return new Rect(-size.x / 2, -size.y / 2, size.x, size.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 s = sizeDelta;
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, s.y) : new Vector2(s.x, size);
        }

        internal override void CopyTo(Transform to)
        {
            base.CopyTo(to);
            ((RectTransform)to).sizeDelta = sizeDelta;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;
        internal readonly List<Coroutine> running = new List<Coroutine>();

        // Calls the named method of this behaviour after the delay, on the game clock.
        public void Invoke(string methodName, float time)
        {
            Engine.Invoke(this, methodName, time);
        }

        // Runs the first step now; the rest as the frames go by.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if ((object)gameObject != null && !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            running.Add(c);
            Engine.coroutines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Finish();
            }
        }

        internal void StopOwnCoroutines()
        {
            foreach (Coroutine c in running.ToArray())
            {
                c.Finish();
            }
        }
    }

    public sealed class Coroutine
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitFor;
        double until;
        long earliest;
        internal bool atEndOfFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Dead
        {
            get { return done || owner.destroyed; }
        }

        internal void Finish()
        {
            done = true;
            owner.running.Remove(this);
        }

        // Whether what it waits for has come: a frame, a time on the game clock, a finished
        // request or coroutine.
        internal bool Ready()
        {
            if (Engine.frame < earliest)
            {
                return false;
            }
            if (waitFor is WaitForSeconds)
            {
                return Engine.Now >= until - 1e-6;
            }
            if (waitFor is Coroutine other)
            {
                return other.Dead;
            }
            if (waitFor is IPending pending)
            {
                return pending.Done;
            }
            return true;
        }

        // Runs until the next yield that waits; a yielded IEnumerator runs inside this one.
        internal void Advance()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish();
                    return;
                }
                if (done)
                {
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        Finish();
                        return;
                    }
                    continue;
                }
                object value = top.Current;
                if (value is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitFor = value;
                atEndOfFrame = value is WaitForEndOfFrame;
                earliest = atEndOfFrame && Engine.beforeEndOfFrame ? Engine.frame : Engine.frame + 1;
                if (value is WaitForSeconds wait)
                {
                    until = Engine.Now + wait.seconds;
                }
                return;
            }
        }
    }

    // Something a coroutine can wait on until it is done (a web request, a WWW).
    internal interface IPending
    {
        bool Done { get; }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    // The deep copy behind Instantiate: what Unity serializes is copied, and references into the
    // copied tree (click listeners included) are pointed at the copy.
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static GameObject CopyTree(GameObject from, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject to = new GameObject(from.name, false);
            to.self = from.self;
            map[from] = to;
            map[from.transform] = to.transform;
            from.transform.CopyTo(to.transform);
            if ((object)parent != null)
            {
                to.transform.parentTransform = parent;
                parent.children.Add(to.transform);
            }
            foreach (Component c in from.components)
            {
                if (!(c is Transform))
                {
                    Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                    to.Attach(n);
                    map[c] = n;
                }
            }
            foreach (Transform child in from.transform.children)
            {
                CopyTree(child.gameObject, to.transform, map);
            }
            return to;
        }

        internal static void CopyFields(Dictionary<Object, Object> map)
        {
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
                }
            }
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (Serialized(f))
                    {
                        f.SetValue(to, Copy(f.GetValue(from), map));
                    }
                }
            }
        }

        // Public or [SerializeField], not [NonSerialized] or readonly, of a type Unity keeps.
        static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
            {
                return false;
            }
            return Keeps(f.FieldType);
        }

        static bool Keeps(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t) || t == typeof(object))
            {
                return false;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && Keeps(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Keeps(t.GetGenericArguments()[0]);
            }
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.Assembly == typeof(Object).Assembly)
            {
                return t.IsValueType;
            }
            return t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object copy) ? copy : o;
            }
            if (value is Events.UnityEventBase e)
            {
                return e.Copy(map);
            }
            Type t = value.GetType();
            if (t.IsValueType || value is string)
            {
                return value;
            }
            if (value is Array array)
            {
                Array items = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    items.SetValue(Copy(array.GetValue(i), map), i);
                }
                return items;
            }
            if (value is IList list)
            {
                IList items = (IList)Activator.CreateInstance(t);
                foreach (object item in list)
                {
                    items.Add(Copy(item, map));
                }
                return items;
            }
            object made = Activator.CreateInstance(t, true);
            CopyFields(value, made, t, map);
            return made;
        }
    }
}
