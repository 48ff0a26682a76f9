// A plain stand-in for the Unity engine's object model: objects, components and transforms.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // Destroy takes effect at the end of the frame; after it the object compares equal to null.
        public static void Destroy(Object obj)
        {
            Host.toDestroy.Add(obj);
        }

        /// <summary>
        /// The rotation argument is ignored in this stub, unlike Unity, which gives the copy that
        /// rotation.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copies = new Dictionary<Object, Object>();
            var copy = original.CopyTree(null, copies);
            foreach (var component in copies.Values.OfType<Component>())
            {
                component.Repoint(copies);
            }
            copy.transform.position = position;
            Host.Enter(copies.Values.OfType<GameObject>().ToList());
            return copy;
        }

        // The components of this type on the live, active objects.
        public static Object[] FindObjectsOfType(Type type)
        {
            return Host.Active().SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
        }

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return a ? ReferenceEquals(a, b) : !b;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal readonly List<Component> components = new List<Component>();
        internal bool live;

        public GameObject(string name)
        {
            this.name = name;
            live = true;
            Host.objects.Add(this);
            AddComponent<Transform>();
        }

        private GameObject()
        {
        }

        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }
            activeSelf = value;
            // Deactivating sends no OnDisable in this stub, unlike Unity, which calls it on the
            // enabled scripts of the objects that go inactive.
            if (value)
            {
                Host.Wake(Tree().Where(g => g.activeInHierarchy).ToList());
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this, name = name };
            components.Add(component);
            if (component is Transform t)
            {
                transform = t;
            }
            Host.Wake(new List<GameObject> { this }, component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            // This searches inactive children too, unlike Unity, whose GetComponentInChildren by
            // default returns only components found on active objects.
            return Tree().SelectMany(g => g.components).OfType<T>().FirstOrDefault();
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Host.Active().Where(g => g.tag == tag).ToArray();
        }

        // This object and all below it, parents first.
        internal IEnumerable<GameObject> Tree()
        {
            return new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));
        }

        internal GameObject CopyTree(Transform parent, Dictionary<Object, Object> copies)
        {
            // The copy keeps the original's name, unlike Unity, which appends "(Clone)" to an
            // instantiated object's name.
            var copy = new GameObject { name = name, tag = tag, layer = layer, activeSelf = activeSelf };
            copies[this] = copy;
            foreach (var component in components)
            {
                var c = component.Copy(copy);
                copies[component] = c;
                copy.components.Add(c);
            }
            copy.transform = copy.GetComponent<Transform>();
            copy.transform.parent = parent;
            foreach (var child in transform.children.ToList())
            {
                child.gameObject.CopyTree(copy.transform, copies);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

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

        internal virtual Component Copy(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }

        // Points the copy's references to objects inside the copied hierarchy at their copies.
        internal void Repoint(Dictionary<Object, Object> copies)
        {
            if (this is Transform)
            {
                return;
            }
            for (var type = GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = field.GetValue(this);
                    if (value is Object o && copies.TryGetValue(o, out var copy))
                    {
                        field.SetValue(this, copy);
                    }
                    else if (value is Object[] array && array.Any(copies.ContainsKey))
                    {
                        var repointed = (Object[])array.Clone();
                        for (int i = 0; i < repointed.Length; i++)
                        {
                            repointed[i] = copies.TryGetValue(array[i], out var c) ? c : array[i];
                        }
                        field.SetValue(this, repointed);
                    }
                }
            }
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        internal bool awake;
        internal bool started;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                if (value)
                {
                    Host.Wake(new List<GameObject> { gameObject }, this);
                }
            }
        }

        public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy;

        internal override Component Copy(GameObject owner)
        {
            var copy = (Behaviour)base.Copy(owner);
            copy.awake = false;
            copy.started = false;
            return copy;
        }
    }

    public class MonoBehaviour : Behaviour
    {
    }

    // Rotation is kept as an angle about y, the only one the game turns by.
    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        private float yaw;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return parentTransform; }
            // Assigning a parent keeps localPosition, so the world position moves, unlike Unity,
            // where assigning parent keeps the world position.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        private float worldYaw => yaw + (parent == null ? 0 : parent.worldYaw);

        public Vector3 position
        {
            // World position ignores every parent's localScale in this stub, unlike Unity, where a
            // parent's scale, including a negative one, stretches or mirrors its children's
            // offsets.
            get { return parent == null ? localPosition : parent.position + Turn(localPosition, parent.worldYaw); }
            set { localPosition = parent == null ? value : Turn(value - parent.position, -parent.worldYaw); }
        }

        public void Rotate(Vector3 eulers)
        {
            yaw += eulers.y;
        }

        private static Vector3 Turn(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180;
            return new Vector3((float)(v.x * Math.Cos(r) + v.z * Math.Sin(r)), v.y, (float)(v.z * Math.Cos(r) - v.x * Math.Sin(r)));
        }

        internal override Component Copy(GameObject owner)
        {
            return new Transform { gameObject = owner, name = name, yaw = yaw, localPosition = localPosition, localScale = localScale };
        }
    }
}
