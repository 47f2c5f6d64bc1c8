// Stand-in for the game engine: output, JSON, application, screen, camera, scenes, sprites, animation and audio.
// Nothing is drawn or heard: these keep the state that the scripts set and read.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Host.Output(message?.ToString());
        /// <summary>
        /// Warnings go out exactly like Log output, with nothing to mark their level, unlike Unity.
        /// </summary>
        public static void LogWarning(object message) => Host.Output(message?.ToString());
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions _options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json also writes public properties and skips private fields marked for
        /// serialization, whereas Unity's JsonUtility writes only serialized fields.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), _options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, _options);
    }

    public static class Application
    {
        /// <summary>The folder that holds StreamingAssets; set by the host.</summary>
        public static string dataPath { get; set; }
        public static void Quit() => Host.QuitRequested = true;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => Host.Components.OfType<Camera>()
            .FirstOrDefault(c => c.Alive && c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera"));

        public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(
            transform.position.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * Screen.width / Screen.height,
            transform.position.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, transform.position.z + p.z);

        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(
            ((p.x - transform.position.x) / (2 * orthographicSize * Screen.width / Screen.height) + 0.5f) * Screen.width,
            ((p.y - transform.position.y) / (2 * orthographicSize) + 0.5f) * Screen.height, 0);
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
        public bool flipX;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        /// <summary>(host) The triggers set, in order.</summary>
        public readonly List<string> Triggers = new List<string>();
        public bool GetBool(string name) => _bools.TryGetValue(name, out var value) && value;
        public void SetBool(string name, bool value) => _bools[name] = value;
        public void SetTrigger(string name) => Triggers.Add(name);
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        float _left;
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool playOnAwake = true;
        public bool isPlaying => _left > 0;
        public void Play() => _left = clip == null ? 0 : clip.length / pitch;
        public void Stop() => _left = 0;
        internal void Advance(float time) => _left -= time;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Host.RequestLoad(sceneBuildIndex);
    }
}
