// A plain stand-in for the Unity engine, not Unity itself (no registry serves a working UnityEngine):
// the members that the scripts in src/ call, and the frame loop (Engine.Frame) that runs them.
// Prefabs stay out of Engine.objects and never run; the host delivers collisions with SendMessage.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 left => new Vector3(-1, 0, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => default;
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }

    public static class Mathf
    {
        public static float Round(float f) => MathF.Round(f);
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();
        public static int Range(int min, int max) => generator.Next(min, max);
    }

    public static class Time
    {
        public static float deltaTime, time, timeScale = 1;
    }

    public static class Application
    {
        public static event Action quitting;
        /// <summary>
        /// Only raises quitting and the process keeps running, unlike a Unity player, where
        /// Application.Quit ends the application.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    // Unity keeps these on the device; here they stay in memory, and in a plain file of
    // "key<TAB>value" lines when file is set.
    public static class PlayerPrefs
    {
        public static string file;
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue) => values.TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value.ToString(CultureInfo.InvariantCulture);
        public static void SetFloat(string key, float value) => values[key] = value.ToString(CultureInfo.InvariantCulture);
        public static void DeleteAll() => values.Clear();

        public static void Load()
        {
            foreach (var pair in File.Exists(file) ? File.ReadAllLines(file).Select(line => line.Split('\t')) : Enumerable.Empty<string[]>())
            {
                values[pair[0]] = pair[1];
            }
        }

        public static void Save()
        {
            if (file != null)
            {
                File.WriteAllLines(file, values.Select(pair => pair.Key + "\t" + pair.Value));
            }
        }
    }

    public class Object
    {
        // A live copy in the scene: the tag, the shown state and every component with its field values.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.SetActive(original.activeSelf);
            foreach (var component in original.components.Skip(1))
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static void Destroy(GameObject obj, float t = 0)
        {
            if (t > 0)
            {
                Engine.After(t, () => Destroy(obj));
            }
            else
            {
                // The object leaves Engine.objects at once and is no longer found or updated
                // within the same frame, whereas Unity destroys objects only after the current
                // Update loop.
                Engine.objects.Remove(obj);
            }
        }
    }

    public class GameObject : Object
    {
        public string name, tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public readonly List<Component> components = new List<Component>();
        public Transform transform => (Transform)components[0];

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        /// <summary>
        /// A method that no behaviour has is silently skipped here, while Unity's SendMessage by
        /// default logs an error when nothing receives it.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>())
            {
                Engine.Call(behaviour, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public void AddForce(Vector3 force) => velocity += force * Time.deltaTime;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void Invoke(string methodName, float time) => Engine.After(time, () =>
        {
            if (Engine.objects.Contains(gameObject))
            {
                Engine.Call(this, methodName);
            }
        }, this);

        public void CancelInvoke() => Engine.timers.RemoveAll(t => t.owner == this);
    }

    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(float due, Action action, object owner)> timers = new List<(float, Action, object)>();

        public static void After(float seconds, Action action, object owner = null) => timers.Add((Time.time + seconds, action, owner));

        public static void Call(object target, string methodName, params object[] args) =>
            target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args);

        public static void Reset()
        {
            objects.Clear();
            timers.Clear();
            Time.time = 0;
            Time.timeScale = 1;
        }

        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            var behaviours = objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in behaviours.Where(b => b.gameObject.activeSelf && objects.Contains(b.gameObject)))
            {
                Call(behaviour, "Update");
            }
            while (timers.Count > 0 && timers.Min(t => t.due) <= Time.time)
            {
                var next = timers.OrderBy(t => t.due).First();
                timers.Remove(next);
                next.action();
            }
            // Bodies move by gravity and velocity only after Update and the timers, with no
            // collision detection. In Unity, physics steps run before Update and detect contacts
            // themselves.
            foreach (var body in objects.Where(o => o.activeSelf).Select(o => o.GetComponent<Rigidbody>()).Where(b => b != null))
            {
                if (body.useGravity)
                {
                    body.velocity.y -= 9.81f * Time.deltaTime;
                }
                body.transform.position += body.velocity * Time.deltaTime;
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }
}
