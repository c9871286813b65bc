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

        public virtual string name { get; set; }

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
                asset.name = original.name + "(Clone)";
                return (T)asset;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            Engine.holdAwake++;
            GameObject copy = Cloner.CopyTree(from, null, map);
            Cloner.CopyFields(map);
            Engine.holdAwake--;
            copy.name = from.name + "(Clone)";
            copy.transform.localPosition = from.transform.position;
            Engine.Wake(copy);
            return (T)map[original];
        }

        // Removed at the end of the frame.
        public static void Destroy(Object obj)
        {
            if ((object)obj != null)
            {
                Engine.toDestroy.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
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

        /// <summary>
        /// Here a destroyed object's Equals(null) is false. Unity's Equals compares the same way as
        /// ==, so there it is true.
        /// </summary>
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

        public bool activeSelf { get; internal set; } = true;

        // Unity's old name for activeSelf.
        public bool active
        {
            // Here this can only be read, while Unity's obsolete active also has a setter.
            get { return activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.parent;
                return activeSelf && ((object)parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        // Showing an object wakes what has not woken yet; hiding it stops its coroutines.
        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelf = value;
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

        // An active object by name.
        public static GameObject Find(string name)
        {
            foreach (GameObject root in Engine.Roots)
            {
                GameObject found = Find(root, name);
                if ((object)found != null)
                {
                    return found;
                }
            }
            return null;
        }

        static GameObject Find(GameObject go, string name)
        {
            if (!go.activeSelf)
            {
                return null;
            }
            // Only whole names match here. Unity's GameObject.Find also accepts a path containing
            // '/' and walks the hierarchy along it.
            if (go.name == name)
            {
                return go;
            }
            foreach (Transform child in go.transform.children)
            {
                GameObject found = Find(child.gameObject, name);
                if ((object)found != null)
                {
                    return found;
                }
            }
            return null;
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
            get { return owner.transform; }
        }

        // A component goes by its object's name.
        public override string name
        {
            // Only the getter is overridden, so setting a component's name here stores it in
            // Object's own field and leaves the object's name unchanged. In Unity, setting it
            // renames the GameObject.
            get { return owner.name; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; internal set; }

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        // World position: the parents' positions and scales applied (nothing here rotates).
        public Vector3 position
        {
            get
            {
                if ((object)parent == null)
                {
                    return localPosition;
                }
                Vector3 at = parent.position;
                Vector3 scale = parent.LossyScale();
                Vector3 local = localPosition;
                return new Vector3(at.x + local.x * scale.x, at.y + local.y * scale.y, at.z + local.z * scale.z);
            }
            set
            {
                if ((object)parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 at = parent.position;
                Vector3 scale = parent.LossyScale();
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

        // Moves under a new parent, keeping the place and size on screen.
        public void SetParent(Transform parent)
        {
            if (ReferenceEquals(parent, this.parent))
            {
                return;
            }
            bool was = gameObject.activeInHierarchy;
            Vector3 world = position;
            Vector3 scale = LossyScale();
            Detach();
            this.parent = parent;
            // A null parent throws here, after Detach has already removed the object from its old
            // place. Unity's SetParent(null) moves the object to the scene root instead.
            parent.children.Add(this);
            position = world;
            Vector3 p = parent.LossyScale();
            localScale = new Vector3(Divide(scale.x, p.x), Divide(scale.y, p.y), Divide(scale.z, p.z));
            gameObject.ActivityChanged(was);
        }

        public void SetAsLastSibling()
        {
            // On a root object, parent is null and this throws, whereas Unity reorders the object
            // among the scene's roots.
            parent.children.Remove(this);
            parent.children.Add(this);
        }

        internal void Detach()
        {
            if ((object)parent != null)
            {
                parent.children.Remove(this);
                parent = null;
            }
            else
            {
                Engine.Roots.Remove(gameObject);
            }
        }

        internal Vector3 LossyScale()
        {
            Vector3 s = localScale;
            if ((object)parent == null)
            {
                return s;
            }
            Vector3 p = parent.LossyScale();
            return new Vector3(s.x * p.x, s.y * p.y, s.z * p.z);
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

        // Only the vertical axis is ever set.
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            sizeDelta = new Vector2(sizeDelta.x, size);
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
            if (!gameObject.activeInHierarchy)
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
            routine.Finish();
        }

        internal void StopOwnCoroutines()
        {
            foreach (Coroutine c in running.ToArray())
            {
                c.Finish();
            }
        }
    }

    // Waits on null (the next frame), WaitForSeconds, WaitForEndOfFrame, or anything else (a web
    // request or a WWW, done when handed out) until the next frame.
    public sealed class Coroutine
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        Coroutine waitFor;
        long earliest;
        double until;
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

        // Whether its frame and its time on the game clock have come.
        internal bool Ready()
        {
            return Engine.frame >= earliest && Engine.Now >= until - 1e-6 && (waitFor == null || waitFor.Dead);
        }

        // Runs to the next yield; a yielded IEnumerator runs inside this one, a yielded Coroutine
        // is waited for.
        internal void Advance()
        {
            object value = null;
            while (stack.Count > 0)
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
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                value = top.Current;
                if (!(value is IEnumerator nested))
                {
                    break;
                }
                stack.Push(nested);
            }
            if (stack.Count == 0)
            {
                Finish();
                return;
            }
            waitFor = value as Coroutine;
            atEndOfFrame = value is WaitForEndOfFrame;
            earliest = atEndOfFrame && Engine.beforeEndOfFrame ? Engine.frame : Engine.frame + 1;
            until = value is WaitForSeconds wait ? Engine.Now + wait.seconds : 0;
        }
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

    // The deep copy behind Instantiate: the fields Unity would keep of the kinds the copied
    // components hold (numbers, strings, objects, events), with references into the copied tree,
    // click listeners included, pointed at the copy.
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static GameObject CopyTree(GameObject from, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject to = new GameObject(from.name, (object)parent == null);
            to.activeSelf = from.activeSelf;
            map[from] = to;
            map[from.transform] = to.transform;
            to.transform.localPosition = from.transform.localPosition;
            to.transform.localScale = from.transform.localScale;
            ((RectTransform)to.transform).sizeDelta = ((RectTransform)from.transform).sizeDelta;
            if ((object)parent != null)
            {
                to.transform.parent = parent;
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
                    for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                    {
                        foreach (FieldInfo f in t.GetFields(Fields))
                        {
                            if (Serialized(f))
                            {
                                f.SetValue(pair.Value, Copy(f.GetValue(pair.Key), map));
                            }
                        }
                    }
                }
            }
        }

        // Public or [SerializeField], of a kind Unity keeps (not a delegate, nor typed object).
        static bool Serialized(FieldInfo f)
        {
            Type t = f.FieldType;
            // Arrays, lists and plain [Serializable] classes fail this test, so a clone keeps its
            // own initial values for those fields. Unity copies such fields as well.
            bool kept = t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t);
            return kept && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object copy))
            {
                return copy;
            }
            if (value is Events.UnityEventBase e)
            {
                return e.Copy(map);
            }
            return value;
        }
    }
}
