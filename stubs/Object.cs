// Stand-in for the engine's objects, components and transforms: not the engine, only the members
// that src/ calls and example/ needs to build a scene. Rotations are about Z alone.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int count;
        internal int id = ++count;
        public string name;

        /// <summary>Destroys a GameObject at the end of the frame, or t scaled seconds on; the earliest schedule wins.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            // The cast limits Destroy to GameObjects: a component passed here throws
            // InvalidCastException, whereas Unity destroys just that component.
            Engine.Destroy((GameObject)obj, t);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            return Instantiate(original, position, rotation, null);
        }

        /// <summary>A scene copy of the object with its tag, layer and each component's fields; Awake runs at once.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var clone = new GameObject(original.name + "(Clone)") { tag = original.tag, layer = original.layer };
            clone.transform.parent = parent;
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.transform.localScale = original.transform.localScale;
            // Only the object's own components are copied; its child transforms are not cloned,
            // unlike Unity, which copies the whole hierarchy.
            foreach (var c in original.components.Where(c => !(c is Transform)))
            {
                // A shallow copy: reference fields still point at the original's objects, where
                // Unity remaps references inside the copied hierarchy to the copies.
                var copy = (Component)c.MemberwiseClone();
                copy.id = ++count;
                copy.gameObject = clone;
                clone.components.Add(copy);
            }
            clone.SetActive(original.activeSelf);
            if (clone.activeInHierarchy)
            {
                foreach (var b in clone.components.OfType<MonoBehaviour>().ToList())
                    Engine.Send(b, "Awake");
            }
            return clone;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        bool active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes; unlike Unity, no OnEnable, OnDisable or first-activation Awake is
        /// sent.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>Awake runs at once on an active object.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (c is MonoBehaviour b && activeInHierarchy)
                Engine.Send(b, "Awake");
            return c;
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Runs the coroutine to its first yield at once; it ends with its object's destroy or deactivation.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>Setting the parent keeps the world position and rotation.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            // Parent scale is ignored here and rotation is about Z alone, while Unity applies the
            // parent's full transform, scale included.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Euler(0, 0, -parent.rotation.angle) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Euler(0, 0, value.angle - parent.rotation.angle);
        }

        public Vector3 right => rotation * new Vector3(1, 0, 0);

        /// <summary>Moves along the world axes.</summary>
        public void Translate(Vector3 translation)
        {
            // Unity's Translate(Vector3) moves along the local axes by default, so a rotated
            // object moves differently here.
            position = position + translation;
        }
    }

    public class RectTransform : Transform
    {
    }
}
