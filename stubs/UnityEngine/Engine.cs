// Stand-in for the rest of UnityEngine that the scripts call: time, input, coroutine waits,
// logging, PlayerPrefs, colliders, animator and audio (plain data), camera and UI canvases.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;

        public static float deltaTime { get; internal set; }
        public static float time => (float)now;
        public static float timeScale { get; set; } = 1;
    }

    public enum KeyCode { None, Escape }

    // The host sets the state before each frame.
    public static class Input
    {
        public static bool mouseHeld;
        public static KeyCode keyPressed;
        static bool mouseWasHeld;

        public static bool GetKeyDown(KeyCode key) => key == keyPressed;
        /// <summary>
        /// Only button 0 can be held in this stub. Unity also reports the right and middle mouse
        /// buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        /// <summary>
        /// Only "Fire1" answers here, and only from the mouse flag. Unity takes button names and
        /// their keys from the input settings.
        /// </summary>
        public static bool GetButtonUp(string buttonName) => buttonName == "Fire1" && mouseWasHeld && !mouseHeld;

        internal static void EndFrame()
        {
            mouseWasHeld = mouseHeld;
            keyPressed = KeyCode.None;
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object wait;
        internal int frame;
        internal double until;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForEndOfFrame
    {
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    // Kept in memory; Save writes them to a file that the next start reads.
    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static readonly Dictionary<string, int> values = File.Exists(file)
            ? File.ReadAllLines(file).Select(line => line.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => values.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
        /// <summary>
        /// Only Save writes the file here, and only ints are stored. Unity also writes the
        /// preferences on quit.
        /// </summary>
        public static void Save() => File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
    }

    public enum ThreadPriority { Low, BelowNormal }

    public static class Application
    {
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
    }

    public class Collider : Behaviour
    {
    }

    // The box lies along the world axes, centred on the object's position.
    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        /// <summary>
        /// Rotation, scale and a centre offset are ignored here, unlike Unity's BoxCollider.
        /// </summary>
        internal bool Overlaps(BoxCollider other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            return Math.Abs(a.x - b.x) < (size.x + other.size.x) / 2
                && Math.Abs(a.y - b.y) < (size.y + other.size.y) / 2
                && Math.Abs(a.z - b.z) < (size.z + other.size.z) / 2;
        }
    }

    // Parameters only; the host plays the clips.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public void SetBool(string name, bool value) => parameters[name] = value ? 1 : 0;
        public bool GetBool(string name) => GetFloat(name) != 0;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out float value) ? value : 0;
    }

    // No sound: Play counts the plays. The volume is kept between 0 and 1, as in Unity.
    public class AudioSource : Behaviour
    {
        float level = 1;

        public float volume { get => level; set => level = Math.Clamp(value, 0, 1); }
        public int playCount { get; private set; }

        public void Play() => playCount++;
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}
