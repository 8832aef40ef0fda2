// Stand-in for Unity's object model (UnityEngine), written for this project: objects, components,
// behaviours and transforms, with only what its scripts and the loop in Engine.cs use.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        internal virtual bool Gone => destroyed;

        public static implicit operator bool(Object o) => !(o is null) && !o.Gone;
        public static bool operator ==(Object a, Object b) => a is null || a.Gone ? b is null || b.Gone : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation);

        //destroyed at the end of the frame
        public static void Destroy(GameObject obj) => Engine.doomed.Add(obj);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool prefab;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;

        internal bool InScene => transform.parent is null ? !prefab : transform.parent.gameObject.InScene;
        internal bool Live => !destroyed && activeSelf && InScene && (transform.parent is null || transform.parent.gameObject.Live);

        public static GameObject Find(string name) => Engine.objects.Find(o => o.name == name && o.Live);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Awaken(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found)
                    return found;
            return default;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        internal override bool Gone => gameObject.destroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) => StartCoroutine(Later(methodName, time));

        public void StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);

        IEnumerator Later(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Call(this, methodName, null);
        }
    }

    public enum Space { World, Self }

    public class SerializeField : System.Attribute { }

    //a child follows its parent: position + rotation * local position
    public class Transform : Component
    {
        /// <summary>
        /// These are internal fields here, while Unity exposes localPosition and localRotation as
        /// public properties.
        /// </summary>
        internal Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localScale = new Vector3(1, 1, 1);

        /// <summary>
        /// Setting parent here leaves localPosition and localRotation as they were, so the child's
        /// world position jumps to follow the new parent; Unity's parent setter keeps the world
        /// position instead.
        /// </summary>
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
        /// World position here ignores every parent's localScale, unlike Unity, where a parent's
        /// scale also scales the child's offset.
        /// </summary>
        public Vector3 position
        {
            get => parent is null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent is null ? value : parent.rotation.Inverse * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent is null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent is null ? value : parent.rotation.Inverse * value;
        }

        public Vector3 up => rotation * Vector3.up;

        public Transform GetChild(int index) => children[index];

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) =>
            rotation = relativeTo == Space.Self ? rotation * Quaternion.Euler(xAngle, yAngle, zAngle) : Quaternion.Euler(xAngle, yAngle, zAngle) * rotation;
    }
}
