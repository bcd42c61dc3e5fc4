// Stand-in for the Unity engine: objects, components and transforms of one scene, written from the
// calls that src/ makes. It is not the engine; the example program drives it (see README.md).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool gone;
        string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        static bool Dead(Object o) => o is null || o.gone;

        // A destroyed object compares equal to null, as the scripts' null checks expect.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || Dead(a) && Dead(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o is null && gone;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Casts to GameObject, so passing a component fails here, while Unity clones the
        /// component's object and returns the copied component.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = ((GameObject)original).Clone(original.name + "(Clone)");
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Engine.Wake(clone);
            return clone;
        }

        /// <summary>
        /// Only a GameObject is queued for removal at the end of the frame. A component passed here
        /// is ignored in this stub, unlike Unity, which destroys that component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) Engine.doomed.Add(go);
        }

        public static void DestroyObject(Object obj) => Destroy(obj);

        /// <summary>
        /// Takes only a GameObject, and a component throws an InvalidCastException here, whereas
        /// Unity keeps the component's GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        public static T[] FindObjectsOfType<T>() where T : Component =>
            Engine.objects.SelectMany(o => o.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name);

        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.tag == tag);

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag).ToArray();

        // Copies the object with its components and children; the scripts' fields are copied as
        // they stand, as the engine copies a prefab's serialized fields.
        internal GameObject Clone(string cloneName)
        {
            GameObject copy = new GameObject(cloneName) { tag = tag, layer = layer };
            copy.transform.position = transform.position;
            copy.transform.localScale = transform.localScale;
            copy.transform.rotation = transform.rotation;
            foreach (Component c in components.Where(c => !(c is Transform)))
            {
                Component cc = c.Copy();
                cc.gameObject = copy;
                copy.components.Add(cc);
            }
            foreach (Transform child in transform)
            {
                child.gameObject.Clone(child.name).transform.parent = copy.transform;
            }
            return copy;
        }

        // Runs the named message on every script of the object that has it, enabled or not.
        internal void Send(string message, object arg)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) b.Call(message, arg);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component Copy()
        {
            Component c = (Component)MemberwiseClone();
            if (c is MonoBehaviour b) b.awake = b.started = false;
            return c;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;

        internal void Call(string message, object arg = null)
        {
            MethodInfo m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
        }
    }

    public class Transform : Component, IEnumerable
    {
        Vector3 worldPosition;
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        // Positions are kept in the world; moving a transform moves its children along.
        public Vector3 position
        {
            get => worldPosition;
            set
            {
                Vector3 shift = value - worldPosition;
                worldPosition = value;
                foreach (Transform child in children) child.position += shift;
            }
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        /// <summary>
        /// Moves by the translation along world axes, while Unity's Translate by default works in
        /// the object's own space, turned by its rotation.
        /// </summary>
        public void Translate(Vector3 translation) => position += translation;

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }
}
