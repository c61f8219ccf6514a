// Stand-in for the rest of the Unity API the scripts call: time, input, logging, prefs, scene
// loading, the camera's projection, and plain state for what would be seen or heard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// Only five key codes exist here, and their numbers differ from Unity's, where Space is 32.
    /// </summary>
    public enum KeyCode { None, Space, Escape, Keypad0, Keypad1 }

    public static class Input
    {
        static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static HashSet<KeyCode> nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }

        internal static void Press(KeyCode key, bool pressed) => (pressed ? nextDown : nextUp).Add(key);
        internal static void NextFrame()
        {
            (down, nextDown) = (nextDown, new HashSet<KeyCode>());
            (up, nextUp) = (nextUp, new HashSet<KeyCode>());
        }
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            string line = message?.ToString() ?? "Null";
            Host.Log.Add(line);
            Console.WriteLine(line);
        }
    }

    public static class Application
    {
        public static void LoadLevel(string name) => Host.pendingScene = name;
        public static void Quit() => Host.QuitRequested = true;
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
        static int level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
        public static int GetQualityLevel() => level;
    }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "drone" };
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
    }

    /// <summary>Float and int prefs in memory, kept in a file where the host names one.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string file;

        internal static void Open(string path)
        {
            file = path;
            values.Clear();
            if (path != null && File.Exists(path))
                foreach (var line in File.ReadAllLines(path))
                {
                    int i = line.IndexOf('=');
                    if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
                }
        }

        static void Set(string key, string value)
        {
            values[key] = value;
            // Each set rewrites the whole file at once, while Unity writes prefs to disk on
            // PlayerPrefs.Save or on quit.
            if (file != null) File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
        }

        public static float GetFloat(string key, float defaultValue = 0) =>
            values.TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) =>
            values.TryGetValue(key, out var v) ? (int)float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>A perspective camera: screen points are pixels, z the distance in front of the camera.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float nearClipPlane = 0.3f;
        public int pixelWidth = 1280, pixelHeight = 720;

        /// <summary>
        /// This is the first live camera, with no check of the MainCamera tag that Unity's
        /// Camera.main requires.
        /// </summary>
        public static Camera main => World.Live<Camera>().FirstOrDefault();

        float Tan => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        float Aspect => (float)pixelWidth / pixelHeight;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = p.z == 0 ? 1e-6f : p.z;
            return new Vector3((p.x / (z * Tan * Aspect) + 1) * pixelWidth / 2, (p.y / (z * Tan) + 1) * pixelHeight / 2, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float z = position.z;
            var p = new Vector3((position.x * 2 / pixelWidth - 1) * z * Tan * Aspect, (position.y * 2 / pixelHeight - 1) * z * Tan, z);
            return transform.position + transform.rotation * p;
        }
    }

    public class AudioClip : Object
    {
        public float length = 1;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop, playOnAwake = true;
        public AudioClip lastOneShot;
        bool playing;
        float startTime;

        /// <summary>
        /// Playback lasts clip.length seconds of Time.time whatever the pitch, though in Unity
        /// pitch changes the playback speed.
        /// </summary>
        public bool isPlaying => playing && clip != null && (loop || Time.time - startTime < clip.length);
        public void Play() { playing = true; startTime = Time.time; }
        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip oneShot) => lastOneShot = oneShot;
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Debug.Log("PlayClipAtPoint " + clip?.name + " " + position);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// A box at the position sized by lossyScale, not the bounds of a mesh or sprite as in
        /// Unity.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }
    public class MeshRenderer : Renderer { }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];
        public Color startColor, endColor;
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }

    public class Light : Behaviour
    {
        public float range = 10, intensity = 1;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying, enableEmission = true;
        public float emissionRate = 10, startSpeed = 5, startSize = 1, startLifetime = 5;
        public Color startColor = Color.white;
        public int particleCount;

        public void Play() { isPlaying = true; particleCount = 1; }
        public void Stop(bool withChildren = true)
        {
            foreach (var ps in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }) ps.isPlaying = false;
        }
        /// <summary>
        /// Clears only this system, while Unity's Clear also clears child systems by default.
        /// </summary>
        public void Clear() => particleCount = 0;
    }

    /// <summary>Records the triggers it is given; animation events come from clips, which the host sends.</summary>
    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();
        public void SetTrigger(string name) => triggers.Add(name);
    }
}
