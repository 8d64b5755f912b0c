// Stand-in for the Unity engine, which is not rebuilt here: only the members that the game's
// scripts call, each doing its plain work, and a small loop (Engine) that runs the scene's frames.
// Rotations add up as Euler angles, which is right for turns about one axis, the only ones used.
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

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        public static void Destroy(Object o) => Engine.Destroy(o);
        public static void DestroyImmediate(Object o) => Engine.Destroy(o);
        /// <summary>
        /// Does nothing here, as the stub loads no second scene; Unity keeps such an object across
        /// scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;
        public GameObject gameObject => this;
        public Transform transform => GetComponent<Transform>();
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake waits here for the next Engine.Frame, whereas Unity calls it within
            // AddComponent on an active GameObject.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, started;
        public void StartCoroutine(IEnumerator routine) => Engine.Step(this, routine);
        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);
    }

    /// <summary>The engine's loop: Frame runs one frame as the engine does, Quit ends the game.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(MonoBehaviour owner, Func<bool> ready, Action run)> pending = new List<(MonoBehaviour, Func<bool>, Action)>();
        static int frameCount;

        public static void Frame(float delta)
        {
            frameCount++;
            Time.deltaTime = delta * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var b in Behaviours()) if (b && !b.awake) { b.awake = true; Call(b, "Awake"); }
            foreach (var b in Behaviours()) if (b && !b.started) { b.started = true; Call(b, "Start"); }
            foreach (var b in Behaviours()) if (b && b.gameObject.activeSelf) Call(b, "Update");
            // A coroutine here keeps running while its GameObject is inactive and stops only when
            // destroyed; Unity stops it on deactivation.
            foreach (var p in pending.ToList())
                if (p.ready()) { pending.Remove(p); if (p.owner) p.run(); }
        }

        /// <summary>Destroys every object, as when the game is closed; a new scene may be built after.</summary>
        public static void Quit()
        {
            foreach (var o in objects.ToList()) Destroy(o);
            pending.Clear();
            Time.time = 0;
            Time.timeScale = 1;
        }

        static List<MonoBehaviour> Behaviours() => objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static void Call(MonoBehaviour b, string method) =>
            b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            float due = Time.time + time;
            pending.Add((owner, () => Time.time >= due, () => Call(owner, method)));
        }

        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            if (!routine.MoveNext()) return;
            int frame = frameCount;
            // Only WaitForSeconds waits on time here; any other yielded value resumes on the next
            // frame, whereas Unity would wait for a nested coroutine to finish.
            float due = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : float.NaN;
            pending.Add((owner, () => float.IsNaN(due) ? frameCount > frame : Time.time >= due, () => Step(owner, routine)));
        }

        internal static void Destroy(Object o)
        {
            o.destroyed = true;
            if (o is GameObject go)
            {
                objects.Remove(go);
                go.components.ForEach(c => c.destroyed = true);
            }
        }
    }

    public class Transform : Component
    {
        public Vector3 eulerAngles;
        /// <summary>
        /// Angles are never wrapped, so they can go negative or past 360, whereas Unity reports
        /// eulerAngles from 0 to 360.
        /// </summary>
        public void Rotate(Vector3 eulers, Space relativeTo) => eulerAngles = eulerAngles + eulers;
        public void Rotate(Vector3 axis, float angle, Space relativeTo) => eulerAngles = eulerAngles + axis * angle;
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public enum Space { World, Self }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Color { }

    public static class Mathf
    {
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static int Clamp(int value, int min, int max) => Math.Min(Math.Max(value, min), max);
        /// <summary>
        /// The % remainder keeps the sign of t, so a negative t gives values other than Unity's
        /// PingPong.
        /// </summary>
        public static float PingPong(float t, float length) => length - Math.Abs(t % (length * 2) - length);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Time
    {
        public static float time, deltaTime, timeScale = 1;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    /// <summary>Kept in memory; Save writes them all to a file that the next start reads back.</summary>
    public static class PlayerPrefs
    {
        static string filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "igloo", "PlayerPrefs.txt");
        static Dictionary<string, string> values;

        /// <summary>Where the values are kept; a test may point it at a file of its own.</summary>
        public static string FilePath { get => filePath; set { filePath = value; values = null; } }

        static Dictionary<string, string> Values => values ??= File.Exists(filePath)
            ? File.ReadLines(filePath).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value;
        public static int GetInt(string key, int defaultValue) => int.Parse(GetString(key, defaultValue.ToString()));
        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        /// <summary>
        /// Setting a value changes only memory, and Quit does not save, so unsaved values are lost;
        /// Unity also writes prefs on a normal quit.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            File.WriteAllLines(filePath, Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    public class Animator : Component
    {
        public void SetTrigger(string name) => Debug.Log(gameObject.name + " animator: " + name);
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true once set, whereas Unity's turns false when the system has finished.
        /// </summary>
        public void Play() { isPlaying = true; Debug.Log(gameObject.name + " particles: play"); }
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) => Debug.Log("sound: " + clip.name);
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = string.Empty;
    }

    public class Button : Component
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The scripts import this namespace and call nothing in it.</summary>
    public static class SceneManager { }
}

namespace UnityEngine.iOS
{
    // The phone's notification service: it logs and keeps what is registered and scheduled.
    [Flags]
    public enum NotificationType { None = 0, Badge = 1, Sound = 2, Alert = 4 }

    public class LocalNotification
    {
        public DateTime fireDate;
        public string alertBody;
    }

    public static class NotificationServices
    {
        /// <summary>
        /// This is a live list that callers may change; Unity gives a copied array.
        /// </summary>
        public static readonly List<LocalNotification> scheduledLocalNotifications = new List<LocalNotification>();

        public static void RegisterForNotifications(NotificationType notificationTypes) =>
            Debug.Log("notifications registered: " + notificationTypes);

        public static void ScheduleLocalNotification(LocalNotification notification)
        {
            scheduledLocalNotifications.Add(notification);
            Debug.Log("notification scheduled for " + notification.fireDate + ": " + notification.alertBody);
        }
    }
}
