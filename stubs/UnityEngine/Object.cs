// Stand-in for the game engine: objects, components, their lifetime and copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }
        internal virtual bool Alive => !destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || !a.Alive, bNull = b is null || !b.Alive;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o is not null && o.Alive;
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Copy(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Copy(original, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copy = Copy(original, null);
            var t = copy is GameObject g ? g.transform : ((Component)(Object)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        static T Copy<T>(T original, Transform parent) where T : Object
        {
            var source = original is GameObject g ? g : ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(source, map);
            foreach (var pair in map.Where(p => p.Key is Component && p.Key is not Transform).ToList())
                CopyFields(pair.Key, pair.Value, map);
            if (parent != null)
            {
                copy.transform.parent = parent;
                // Only the parent's position is added to the source's world position, and the
                // parent's turn and scale are ignored, whereas Unity places the copy by the
                // parent's full transform.
                copy.transform.position = parent.position + source.transform.position;
            }
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.activeSelf = source.activeSelf;
            copy.transform.CopyFrom(source.transform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Where(c => c is not Transform))
                map[c] = copy.AddComponent(c.GetType());
            foreach (var child in source.transform.children.ToList())
                CopyTree(child.gameObject, map).transform.parent = copy.transform;
            return copy;
        }

        static void CopyFields(Object source, Object copy, Dictionary<Object, Object> map)
        {
            for (var type = source.GetType(); type != typeof(Component); type = type.BaseType)
            {
                // Every instance field is copied, private and unserialized ones included, whereas
                // Unity copies only serialized fields and leaves the rest at their initial values.
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Lists, delegates and click events stay the copy's own, as a new component has them.
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(UI.Button.ButtonClickedEvent)
                        || (typeof(IEnumerable).IsAssignableFrom(f.FieldType) && !f.FieldType.IsArray && f.FieldType != typeof(string)))
                        continue;
                    var value = f.GetValue(source);
                    f.SetValue(copy, value is Object o && map.TryGetValue(o, out var mapped) ? mapped : value);
                }
            }
        }

        public static void Destroy(Object obj) => Host.Destroy(obj);

        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? ((Component)obj).gameObject;
            // Marks the root of whatever tree holds the object, whereas Unity keeps only root
            // objects and, given a child, warns and does nothing.
            go.transform.Root.gameObject.kept = true;
        }

        /// <summary>
        /// Components on inactive objects are returned too, whereas Unity skips inactive objects by
        /// default.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type) => Host.Components.Where(c => type.IsInstanceOfType(c) && c.Alive).ToArray();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T { name = typeof(T).Name };
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept, isPrefab;
        public bool activeSelf { get; internal set; } = true;
        public int layer;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject() : this("GameObject") { }

        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            transform = componentTypes.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            Host.Objects.Add(this);
            foreach (var t in componentTypes.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(t);
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (!isPrefab) Host.Register(c);
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>()
        {
            var own = GetComponent<T>();
            if (own != null) return own;
            foreach (var child in transform.children)
            {
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>
        /// Only sets the flag, with no OnEnable or OnDisable sent as Unity would.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public static GameObject FindGameObjectWithTag(string tag) =>
            Host.Objects.FirstOrDefault(o => o.tag == tag && o.Alive && o.activeInHierarchy);
    }

    public class Component : Object
    {
        internal bool awoken, started;
        internal MethodInfo update, fixedUpdate;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        internal override bool Alive => !destroyed && !gameObject.destroyed;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public bool CompareTag(string value) => gameObject.tag == value;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type a, Type b = null) { }
    }

    public class HideInInspector : Attribute { }
    public class TextArea : Attribute { }

    public class CreateAssetMenu : Attribute
    {
        public string fileName, menuName;
    }
}
