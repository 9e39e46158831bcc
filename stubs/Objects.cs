// Stand-in for the Unity engine's objects and components, and TextMeshPro's text, so the game's scripts can run here; not the engine.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<GameObject> world = new List<GameObject>();
        internal virtual bool Dead => false;

        public static implicit operator bool(Object o) => o != null && !o.Dead;

        // Removed with its children at the end of the frame.
        public static void Destroy(GameObject obj) => Engine.destroying.Add(obj);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            GameObject copy = original.Clone(parent);
            // The copy is always made active here, while Unity's copy keeps the original's active
            // state.
            copy.SetActive(true);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Component => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Component =>
            world.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        public string name, tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            AddComponent<Transform>();
            world.Add(this);
        }

        internal override bool Dead => destroyed;
        internal bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes. OnEnable and OnDisable, which Unity sends, are never called.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        // A RectTransform takes the place of the Transform.
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            if (component is Transform t)
            {
                if (transform != null)
                {
                    t.localPosition = transform.localPosition;
                    t.parentTransform = transform.parentTransform;
                    components.Remove(transform);
                }
                transform = t;
            }
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => Tree().SelectMany(g => g.components.OfType<T>()).ToArray();

        /// <summary>
        /// An undefined tag gives an empty array here, where Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => world.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

        internal IEnumerable<GameObject> Children() => world.Where(g => g.transform.parent?.gameObject == this).ToList();
        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(Children().SelectMany(c => c.Tree()));

        // A deep copy: children and components, each component bound to its copy.
        internal GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(name) { tag = tag, layer = layer, activeSelf = activeSelf };
            copy.components.Clear();
            foreach (Component component in components)
            {
                Component c = component.CopyTo(copy);
                if (c is Transform t)
                {
                    t.parentTransform = parent;
                    copy.transform = t;
                }
                copy.components.Add(c);
            }
            foreach (GameObject child in Children())
            {
                child.Clone(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        internal override bool Dead => !gameObject;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentsInChildren<T>().FirstOrDefault();

        internal Component CopyTo(GameObject owner)
        {
            // This is a shallow copy: fields that point at the original's objects or components
            // still point there. Unity's Instantiate repoints references within the copied
            // hierarchy to the copies.
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            if (copy is MonoBehaviour behaviour)
            {
                behaviour.started = false;
            }
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
        internal bool Live => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Calls the method by name, even a private one, that many seconds later.
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time));

        public static void print(object message) => System.Console.WriteLine(message);
    }

    public class Transform : Component
    {
        /// <summary>
        /// eulerAngles and rotation are separate fields here, where Unity derives each from the
        /// other. Neither rotation nor localScale moves children; only an eulerAngles.y of 180 or
        /// -180 mirrors them.
        /// </summary>
        public Vector3 localPosition, eulerAngles;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;
        internal Transform parentTransform;

        public Transform parent => parentTransform;

        // Turned round while eulerAngles.y is 180 or -180: the x offsets of its children and its
        // own Translate are mirrored.
        Vector3 Facing(Vector3 v) => System.Math.Abs(eulerAngles.y) == 180 ? new Vector3(-v.x, v.y, v.z) : v;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.Facing(localPosition);
            set => localPosition = parent == null ? value : parent.Facing(value - parent.position);
        }

        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parentTransform = newParent;
            position = world;
        }

        public Transform Find(string name) => gameObject.Children().FirstOrDefault(c => c.name == name)?.transform;

        public void Translate(Vector3 translation) => position += Facing(translation);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Rect rect => new Rect { width = sizeDelta.x, height = sizeDelta.y };
    }
}

namespace TMPro
{
    // Stand-in for TextMeshPro's text, so the game's scripts can run here; not TextMeshPro.
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
    }
}
