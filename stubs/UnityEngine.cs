// Stand-in for the Unity engine (UnityEngine): the objects, maths, messages and rendering state
// that the game's scripts call, written from those callers. It is not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height)
        {
        }
    }

    public class Object
    {
        public string name;

        // Clones the object with copies of its components and its children; a root clone is active
        // even when the original sits under an inactive holder.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = original.Clone(null);
            copy.transform.position = position;
            copy.transform.localRotation = rotation;
            copy.Wake();
            return copy;
        }

        // Takes effect at the end of the frame, so the object stays readable until then.
        public static void Destroy(GameObject obj)
        {
            Engine.doomed.Add(obj);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal bool destroyed;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && !destroyed
            && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Only the flag changes: no OnEnable or OnDisable is sent, and behaviours added while
            // the object was inactive never get Awake, unlike in Unity.
            activeSelf = value;
        }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
            {
                behaviour.Awaken();
            }
            return component;
        }

        internal GameObject Clone(Transform parent)
        {
            // A root copy is made active even when the original itself is inactive, whereas Unity
            // keeps the original's active state.
            GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name)
            {
                tag = tag, layer = layer, activeSelf = parent == null || activeSelf
            };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (Component component in components)
            {
                // MemberwiseClone copies fields as they are, so references to objects inside the
                // cloned hierarchy still point at the original's objects, where Unity points them
                // at the copies.
                Component clone = component.Copy();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Clone(copy.transform);
            }
            return copy;
        }

        // Awake and OnEnable for the behaviours of a cloned object and its children.
        internal void Wake()
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>())
            {
                behaviour.Awaken();
            }
            foreach (Transform child in transform.children.Where(c => c.gameObject.activeSelf))
            {
                child.gameObject.Wake();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }

        public bool CompareTag(string tag)
        {
            return gameObject.tag == tag;
        }

        internal Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    // Children follow their parent: offsets are turned by the parent's rotation (about Y only).
    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation;
        public Vector3 localScale = new Vector3(1, 1, 1);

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

        public Vector3 position
        {
            // Scale plays no part here, unlike Unity, where a parent's scale multiplies the
            // child's offset.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value
                : new Quaternion(-parent.rotation.yAngle) * (value - parent.position);
        }

        public Quaternion rotation => parent == null ? localRotation
            : new Quaternion(parent.rotation.yAngle + localRotation.yAngle);

        public Transform root => parent == null ? this : parent.root;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            // The x and z angles are ignored; Unity turns about all three axes.
            localRotation = new Quaternion((localRotation.yAngle + yAngle) % 360);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        private static readonly Dictionary<(Type, string), MethodInfo> methods =
            new Dictionary<(Type, string), MethodInfo>();

        // Awake and OnEnable, when the behaviour joins an active object.
        internal void Awaken()
        {
            Send("Awake");
            Send("OnEnable");
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(this, routine);
        }

        // Calls a message method by name, private ones included; an exception is logged and the
        // frame goes on, as in the engine.
        internal void Send(string message, params object[] args)
        {
            if (!methods.TryGetValue((GetType(), message), out MethodInfo method))
            {
                method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(GetType(), message)] = method;
            }
            try
            {
                method?.Invoke(this, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Always 0.02 here, in Update as in FixedUpdate, with one FixedUpdate per frame; in Unity
        /// the deltaTime seen in Update varies with the frame rate.
        /// </summary>
        public static float deltaTime => Engine.step;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public enum KeyCode
    {
        E = 101
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            string name = key.ToString().ToLowerInvariant();
            return Engine.held.Contains(name) && !Engine.before.Contains(name);
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public bool enabled = true;
    }

    public class TrailRenderer : Component
    {
        public bool emitting;
    }

    // Records each shape drawn so that the host can list it.
    public static class Gizmos
    {
        public static Color color = Color.white;
        internal static readonly List<string> drawn = new List<string>();

        public static void DrawLine(Vector3 from, Vector3 to)
        {
            drawn.Add($"line {color} {from} {to}");
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
            drawn.Add($"wire cube {color} {center} size {size}");
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
            drawn.Add($"wire sphere {color} {center} radius {radius:0.00}");
        }
    }

    // The host's side of the stand-in: runs frames, holds keys and collects gizmos.
    public static class Engine
    {
        public const float step = 0.02f;
        public static double time;
        private static int frame;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<GameObject> doomed = new HashSet<GameObject>();
        internal static HashSet<string> held = new HashSet<string>();
        internal static HashSet<string> before = new HashSet<string>();
        private static readonly List<(MonoBehaviour owner, IEnumerator body, int frame, double until)> routines =
            new List<(MonoBehaviour, IEnumerator, int, double)>();

        // Empties the scene before a level is built.
        public static void Reset()
        {
            objects.Clear();
            doomed.Clear();
            routines.Clear();
            held.Clear();
            before.Clear();
            time = 0;
            frame = 0;
            Physics2D.contacts.Clear();
            InputSystem.InputActionMap.enabled.Clear();
        }

        // Sets the keys held from now on, by their binding names (w a s d space leftShift j k e).
        public static void Hold(params string[] keys)
        {
            held = new HashSet<string>(keys);
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                frame++;
                time = frame * (double)step;
                foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
                InputSystem.InputActionMap.Update();
                Send("FixedUpdate");
                Physics2D.Step();
                Send("Update");
                foreach (var routine in routines.ToList())
                {
                    if (!routine.owner.gameObject.activeInHierarchy)
                    {
                        routines.Remove(routine);
                    }
                    else if (routine.frame < frame && time >= routine.until - 1e-6)
                    {
                        routines.Remove(routine);
                        Resume(routine.owner, routine.body);
                    }
                }
                foreach (GameObject obj in doomed.ToList())
                {
                    Remove(obj);
                }
                doomed.Clear();
                before = new HashSet<string>(held);
            }
        }

        // Calls OnDrawGizmos on every active behaviour and returns the shapes drawn.
        public static List<string> DrawGizmos()
        {
            Gizmos.drawn.Clear();
            Send("OnDrawGizmos");
            return Gizmos.drawn.ToList();
        }

        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        private static void Send(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                behaviour.Send(message);
            }
        }

        // Runs the routine up to its next yield and keeps it waiting there.
        internal static void Resume(MonoBehaviour owner, IEnumerator body)
        {
            try
            {
                if (!body.MoveNext())
                {
                    return;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return;
            }
            double until = body.Current is WaitForSeconds wait ? time + wait.seconds : 0;
            routines.Add((owner, body, frame, until));
        }

        private static void Remove(GameObject obj)
        {
            foreach (Transform child in obj.transform.children.ToList())
            {
                Remove(child.gameObject);
            }
            if (obj.activeInHierarchy)
            {
                foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>())
                {
                    // OnDestroy is never sent here, unlike Unity, which sends it after OnDisable.
                    behaviour.Send("OnDisable");
                }
            }
            obj.destroyed = true;
            objects.Remove(obj);
        }
    }
}
