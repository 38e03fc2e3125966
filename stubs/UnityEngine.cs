// Stand-in for the Unity engine (the 4.x API): only the members that the scripts call, and the
// host's part (Engine): the scene's objects, the frame step, key presses, coroutines, delayed
// Destroy and scene loads. The ground is the plane y = 0. It renders, plays and animates nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object obj)
        {
            return obj != null && !obj.destroyed;
        }

        /// <summary>
        /// Copies only the name, tag and transform, without components or children, and keeps the
        /// same name; Unity clones every component and child and appends "(Clone)" to the name.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            GameObject source = (GameObject)original;
            GameObject copy = new GameObject(source.name) { tag = source.tag };
            copy.transform.position = source.transform.position;
            copy.transform.rotation = source.transform.rotation;
            copy.transform.localScale = source.transform.localScale;
            return copy;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = (GameObject)Instantiate(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static void Destroy(Object obj, float t = 0)
        {
            Engine.destroys[obj] = t;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        /// <summary>
        /// Awake runs at once on an active object, and on activation on an inactive one.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            if (component is Transform replacement)
            {
                components.Remove(transform);
                transform = replacement;
            }
            components.Add(component);
            if (activeSelf)
            {
                (component as MonoBehaviour)?.awake();
            }
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value)
            {
                foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
                {
                    behaviour.awake();
                }
            }
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                received |= behaviour.call(methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Console.WriteLine("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            return Engine.objects.FirstOrDefault(o => o.activeSelf && o.tag == tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            gameObject.SendMessage(methodName, value, options);
        }
    }

    public class MonoBehaviour : Component
    {
        bool awoken, started;

        public static void print(object message)
        {
            Console.WriteLine(message);
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Routine running = new Engine.Routine { owner = this, body = routine };
            if (running.next())
            {
                Engine.routines.Add(running);
            }
        }

        internal void awake()
        {
            if (!awoken)
            {
                awoken = true;
                call("Awake", null);
            }
        }

        internal void start()
        {
            if (!started)
            {
                started = true;
                call("Start", null);
            }
        }

        /// <summary>
        /// Calls this behaviour's method of that name, private ones too, with the value when it takes one.
        /// </summary>
        internal bool call(string methodName, object value)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
            {
                return false;
            }
            object[] arguments = method.GetParameters().Length == 0 ? null : new[] { value };
            method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            return true;
        }
    }

    /// <summary>
    /// The host's part: the scene's objects, the frame step, key presses and scene loads.
    /// </summary>
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        /// <summary>Builds the scene of the given build index; set by the host.</summary>
        public static Action<int> loadScene;
        internal static readonly Dictionary<Object, float> destroys = new Dictionary<Object, float>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static int? pendingLevel;

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float wait;

            public bool next()
            {
                if (!body.MoveNext())
                {
                    return false;
                }
                wait = body.Current is WaitForSeconds delay ? delay.seconds : 0;
                return true;
            }
        }

        /// <summary>A key that is down for the next frame.</summary>
        public static void press(KeyCode key)
        {
            keys.Add(key);
        }

        /// <summary>
        /// One frame: Start once, then Update, then LateUpdate, on each behaviour of each active
        /// object; then the coroutines, the delayed Destroy calls, and a scene load that was asked for.
        /// </summary>
        public static void step(float seconds)
        {
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            foreach (MonoBehaviour behaviour in behaviours())
            {
                behaviour.start();
            }
            foreach (string method in new[] { "Update", "LateUpdate" })
            {
                foreach (MonoBehaviour behaviour in behaviours())
                {
                    if (behaviour)
                    {
                        behaviour.call(method, null);
                    }
                }
            }
            foreach (Routine routine in routines.ToArray())
            {
                routine.wait -= Time.deltaTime;
                // A coroutine ends here only when its owner is destroyed; Unity also stops
                // coroutines when their object is deactivated.
                if (!routine.owner.gameObject || routine.wait <= 0 && !routine.next())
                {
                    routines.Remove(routine);
                }
            }
            foreach (Object obj in destroys.Keys.ToArray())
            {
                if ((destroys[obj] -= Time.deltaTime) <= 0)
                {
                    destroys.Remove(obj);
                    destroyNow(obj);
                }
            }
            keys.Clear();
            if (pendingLevel is int level)
            {
                load(level);
            }
        }

        /// <summary>
        /// Clears the scene's objects and has the host build the scene of that index.
        /// </summary>
        public static void load(int level)
        {
            pendingLevel = null;
            foreach (GameObject obj in objects.ToArray())
            {
                destroyNow(obj);
            }
            routines.Clear();
            destroys.Clear();
            Application.loadedLevel = level;
            loadScene(level);
        }

        static List<MonoBehaviour> behaviours()
        {
            // Only an object's own active flag is checked, so the behaviours of a child whose
            // parent is inactive still run, unlike Unity, where an inactive parent deactivates the
            // whole hierarchy.
            return objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        static void destroyNow(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject gameObject)
            {
                objects.Remove(gameObject);
                foreach (Component component in gameObject.components)
                {
                    component.destroyed = true;
                }
                foreach (Transform child in gameObject.transform.children)
                {
                    destroyNow(child.gameObject);
                }
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 position
        {
            // The world position is the parent's position plus the local offset, ignoring the
            // parent's rotation and scale, which Unity applies.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform = value;
                // Setting null throws here, while Unity detaches the object; the transform is also
                // not removed from a previous parent's children.
                value.children.Add(this);
            }
        }

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public Transform FindChild(string name)
        {
            return children.FirstOrDefault(c => c.gameObject.name == name);
        }
    }

    public class RectTransform : Transform
    {
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public Vector3 normalized { get { return magnitude > 1e-5f ? this * (1 / magnitude) : new Vector3(); } }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (a - b).magnitude;
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0f, 1f);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }

    /// <summary>
    /// A rotation kept as its Euler angles in degrees, each in [0, 360).
    /// </summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity { get { return new Quaternion(); } }

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { eulerAngles = new Vector3(wrap(x), wrap(y), wrap(z)) };
        }

        public static Quaternion LookRotation(Vector3 forward)
        {
            double flat = Math.Sqrt(forward.x * forward.x + forward.z * forward.z);
            return Euler((float)(-Math.Atan2(forward.y, flat) * 180 / Math.PI), (float)(Math.Atan2(forward.x, forward.z) * 180 / Math.PI), 0);
        }

        /// <summary>Turns each angle the short way round.</summary>
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            Vector3 from = a.eulerAngles, to = b.eulerAngles;
            t = Math.Clamp(t, 0f, 1f);
            return Euler(from.x + Mathf.DeltaAngle(from.x, to.x) * t, from.y + Mathf.DeltaAngle(from.y, to.y) * t, from.z + Mathf.DeltaAngle(from.z, to.z) * t);
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            // This is the per-angle Euler lerp, not Unity's spherical interpolation.
            return Lerp(a, b, t);
        }

        internal static float wrap(float angle)
        {
            angle %= 360;
            return angle < 0 ? angle + 360 : angle;
        }
    }

    public static class Mathf
    {
        /// <summary>The short way round from one angle to another, in degrees.</summary>
        public static float DeltaAngle(float current, float target)
        {
            float angle = Quaternion.wrap(target - current);
            return angle > 180 ? angle - 360 : angle;
        }
    }

    public struct Bounds
    {
        public Vector3 center;
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Physics
    {
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            // Tests each object's position against the radius, while Unity tests each collider's
            // shape against the sphere.
            return Engine.objects.Where(o => o.activeSelf && Vector3.Distance(o.transform.position, position) <= radius)
                .SelectMany(o => o.components.OfType<Collider>()).ToArray();
        }

        /// <summary>Only the ground is hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            Vector3 unit = direction.normalized;
            float distance = unit.y < 0 ? origin.y / -unit.y : -1;
            hitInfo = new RaycastHit { point = origin + unit * distance };
            return distance >= 0 && distance <= maxDistance;
        }
    }

    public class Collider : Component
    {
        public Bounds bounds { get { return new Bounds { center = transform.position }; } }
    }

    public class CapsuleCollider : Collider
    {
    }

    public class CharacterController : Collider
    {
        public float height = 2;
        public bool isGrounded;
        public Vector3 velocity;

        public void Move(Vector3 motion)
        {
            Vector3 start = transform.position, end = start + motion;
            isGrounded = end.y <= 0;
            if (isGrounded)
            {
                end.y = 0;
            }
            velocity = Time.deltaTime > 0 ? (end - start) * (1 / Time.deltaTime) : new Vector3();
            transform.position = end;
        }
    }

    public class Animation : Component
    {
        public string playing { get; private set; }

        public void CrossFade(string animation)
        {
            playing = animation;
        }

        public bool IsPlaying(string name)
        {
            return playing == name;
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying stays true once set, while in Unity it turns false when a clip that does
            // not loop ends.
            isPlaying = true;
        }
    }

    public class AudioClip : Object
    {
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Sprite : Object
    {
    }

    public static class Resources
    {
        /// <summary>The asset shipped under Resources/ with that name, outside the scene; null when there is none.</summary>
        public static Object Load(string path)
        {
            // A missing Resources folder makes EnumerateFiles throw here, where Unity returns
            // null.
            if (!Directory.EnumerateFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), path + ".*").Any())
            {
                return null;
            }
            GameObject asset = new GameObject(path);
            Engine.objects.Remove(asset);
            return asset;
        }
    }

    public static class Time
    {
        public static float deltaTime, unscaledDeltaTime, timeScale = 1;
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.keys.Contains(key);
        }
    }

    public static class Application
    {
        public static int loadedLevel;

        /// <summary>The scene loads at the end of the frame.</summary>
        public static void LoadLevel(int index)
        {
            Engine.pendingLevel = index;
        }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            LoadLevel(index);
            // The operation returned has none of Unity's isDone or progress.
            return new AsyncOperation();
        }
    }

    public class AsyncOperation
    {
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live in memory only and are lost when the program exits, while Unity saves them
        /// to disk.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out object value) && value is int number ? number : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out object value) && value is string text ? text : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static void DeleteAll()
        {
            values.Clear();
        }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static int seed { set { generator = new System.Random(value); } }

        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public class HideInInspector : Attribute
    {
    }
}
