// Stand-in for the Unity engine (not the engine itself): its object model, headless.
// Objects, game objects, components, transforms, behaviours and coroutines, with Unity's rules:
// a destroyed Object == null, Destroy takes effect at the end of the frame, [RequireComponent] is
// honoured, and messages are run by Headless (Headless.cs). Nothing is drawn; a transform carries
// its parent's position only, not its rotation or scale.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && this == null; }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj)
        {
            if (obj != null) Headless.QueueDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the root of the hierarchy even when a child is passed, whereas Unity applies
            // DontDestroyOnLoad only to root objects and warns for others.
            if (go != null) go.transform.root.gameObject.kept = true;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var copy = original.Clone(original.name + "(Clone)", parent);
            copy.transform.position = position;
            copy.transform.localRotation = rotation;
            return copy;
        }

        /// <summary>Components of active objects, subclasses included, in creation order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Headless.objects.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<T>()).Where(c => c != null).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        internal readonly bool isAsset;
        bool active = true;

        public GameObject(string name = "New Game Object") : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            var t = new Transform();
            t.gameObject = this;
            components.Add(t);
            if (!asset) Headless.Register(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return !destroyed && !isAsset && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool wasActive = activeInHierarchy;
            active = value;
            Headless.ActiveChanged(this, wasActive);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.type) == null) AddComponent(req.type);
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            Serializer.FillEmpty(component);
            if (component is Transform rect)
            {
                // A RectTransform takes the place of the plain Transform, as in Unity's UI objects.
                var old = transform;
                rect.localPosition = old.localPosition;
                rect.localScale = old.localScale;
                rect.localRotation = old.localRotation;
                components[0] = rect;
                foreach (var child in old.children.ToList()) child.SetParent(rect, false);
                if (old.parent != null) { rect.SetParent(old.parent, false); old.parent.children.Remove(old); }
                return rect;
            }
            components.Add(component);
            Headless.ComponentAdded(component);
            return component;
        }

        public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        }

        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(transform, found, includeInactive);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            found.AddRange(t.gameObject.components.Where(c => !c.destroyed).OfType<T>());
            foreach (var child in t.children) Collect(child, found, includeInactive);
        }

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name)
        {
            // Compares the whole name only, so a path such as "Parent/Child" finds nothing, unlike
            // Unity's Find, which follows such paths.
            return Headless.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        internal GameObject Clone(string cloneName, Transform parent)
        {
            var copy = new GameObject(cloneName);
            copy.active = active;
            copy.transform.localScale = transform.localScale;
            copy.transform.SetParent(parent, false);
            foreach (var c in components.Skip(1))
            {
                // A shallow copy: a field that refers to another component or child of the
                // original still refers to the original, whereas Unity's Instantiate points such
                // references at the copy.
                var cc = (Component)c.MemberwiseCopy();
                cc.gameObject = copy;
                copy.components.Add(cc);
                // Outside scene building, Awake runs as each component is copied, before the
                // children exist, unlike Unity, which wakes a clone only once its whole hierarchy
                // is built.
                Headless.ComponentAdded(cc);
            }
            // Each child clone keeps its scale but starts at local position zero with no rotation;
            // Unity copies the child's full local transform.
            foreach (var child in transform.children) child.gameObject.Clone(child.name, copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        internal readonly int id = Headless.NextId();
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

        internal object MemberwiseCopy() { return MemberwiseClone(); }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get { return _parent; } }

        public Transform root { get { return _parent == null ? this : _parent.root; } }

        public Vector3 position
        {
            // Only the parent's position is added; Unity also applies the parent's rotation and
            // scale.
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var world = position;
            if (_parent != null) _parent.children.Remove(this);
            _parent = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays) position = world;
        }
    }

    public class RectTransform : Transform { }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain flag: changing it sends no OnEnable or OnDisable, which Unity does send.
        /// </summary>
        public bool enabled { get; set; } = true;

        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            Headless.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in Headless.coroutines.Where(c => c.owner == this)) c.done = true;
        }

        /// <summary>Calls the named method of this behaviour after time seconds.</summary>
        public void Invoke(string methodName, float time)
        {
            // Runs as a coroutine, so StopAllCoroutines cancels it too; in Unity only CancelInvoke
            // does.
            StartCoroutine(InvokeAfter(methodName, time));
        }

        IEnumerator InvokeAfter(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Headless.SendMessage(this, methodName);
        }
    }

    public class ScriptableObject : Object { }

    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done, atEndOfFrame;
        internal float resumeTime;
        internal int lastFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Step()
        {
            lastFrame = Headless.frame;
            atEndOfFrame = false;
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Headless.PrintException(e);
                more = false;
            }
            if (!more) { done = true; return; }
            if (routine.Current is WaitForEndOfFrame) atEndOfFrame = true;
            // Only WaitForSeconds and WaitForEndOfFrame are handled; any other yield, a nested
            // Coroutine included, resumes next frame, whereas Unity waits for the nested coroutine
            // to finish.
            resumeTime = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        }
    }
}
