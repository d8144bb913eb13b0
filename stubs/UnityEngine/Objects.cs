// A plain stand-in for the Unity engine: objects, components, the scene and its frames, with only
// what the game's scripts and the host call.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // Puts a copy of the original's object, with its components and children, into the scene.
        // References inside the copy point at the copy's own parts.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copies = new Dictionary<Object, Object>();
            var components = new List<Component>();
            GameObject Clone(GameObject source, Transform parent)
            {
                var copy = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
                copies[source] = copy;
                copies[source.transform] = copy.transform;
                copy.transform.position = source.transform.position;
                copy.transform.rotation = source.transform.rotation;
                copy.transform.localScale = source.transform.localScale;
                copy.transform.SetParent(parent);
                foreach (Component c in source.components.Skip(1))
                {
                    var mine = (Component)c.MemberwiseClone();
                    mine.gameObject = copy;
                    if (mine is Behaviour b)
                        b.started = false;
                    copy.components.Add(mine);
                    components.Add(mine);
                    copies[c] = mine;
                }
                foreach (Transform child in source.transform.children.ToList())
                    Clone(child.gameObject, copy.transform);
                return copy;
            }
            GameObject root = Clone(original as GameObject ?? ((Component)(Object)original).gameObject, null);
            foreach (Component c in components)
                for (System.Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && copies.TryGetValue(o, out Object mine))
                            f.SetValue(c, mine);
            root.transform.position = position;
            root.transform.rotation = rotation;
            return (T)copies[original];
        }

        // Whole objects only: they leave the scene at the end of the frame.
        public static void Destroy(Object obj)
        {
            Engine.destroyed.Add((GameObject)obj);
        }
    }

    public class GameObject : Object
    {
        // The constructor, AddComponent, tag and activeSelf are for the host too.
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        internal bool active => activeSelf && (transform.parent == null || transform.parent.gameObject.active);

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T GetComponentInParent<T>() where T : Component =>
            GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(o => o.active && o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        internal bool started;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    // World positions are stored as they are: a parent does not carry its children when it moves.
    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent { get; private set; }
        internal List<Transform> children = new List<Transform>();

        public Vector3 up => rotation * new Vector3(0, 1, 0);

        public void SetParent(Transform parent)
        {
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
        }

        // Along the transform's own axes.
        public void Translate(float x, float y, float z)
        {
            position = position + rotation * new Vector3(x, y, z);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }
    }

    // For the host: the scene, and one call a frame.
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> destroyed = new List<GameObject>();

        // Starts from an empty scene and no input.
        public static void Clear()
        {
            objects.Clear();
            destroyed.Clear();
            Input.axes.Clear();
            Input.keysDown.Clear();
            Input.mousePosition = new Vector3(0, 0, 0);
            Application.quitAsked = false;
        }

        // Takes an object and its children out of the scene, as a prefab or once destroyed.
        public static void Leave(GameObject gameObject)
        {
            objects.Remove(gameObject);
            foreach (Transform child in gameObject.transform.children)
                Leave(child.gameObject);
        }

        // Start on every behaviour not yet started, Update on all, LateUpdate on all, then the
        // destroyed objects leave; a key pressed counts for this frame alone.
        public static void Frame()
        {
            List<Behaviour> waiting;
            while ((waiting = Live().Where(b => !b.started).ToList()).Count > 0)
                foreach (Behaviour b in waiting)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            List<Behaviour> live = Live();
            live.ForEach(b => Send(b, "Update"));
            live.ForEach(b => Send(b, "LateUpdate"));
            destroyed.ForEach(Leave);
            destroyed.Clear();
            Input.keysDown.Clear();
        }

        static List<Behaviour> Live() =>
            objects.Where(o => o.active).SelectMany(o => o.components.OfType<Behaviour>()).ToList();

        static void Send(Behaviour b, string message) =>
            b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null)?.Invoke(b, null);
    }
}
