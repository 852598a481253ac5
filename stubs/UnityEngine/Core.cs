// Stand-in for Unity's runtime services and plain state holders: Time, Input, Debug, Application, Resources, Screen, GUI,
// ScreenCapture, RemoteSettings, RenderSettings, yield instructions, WWW, audio, camera, canvas, renderers, textures, particles.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// realtimeSinceStartup reads the simulated unscaled clock, which moves only when a frame
        /// is stepped, unlike Unity, where it reads wall-clock time since the player started.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }

        /// <summary>
        /// Every step adds the same fixed length, so deltaTime is always that step times timeScale,
        /// whereas in Unity it follows the real length of each frame.
        /// </summary>
        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            unscaledTime += step;
            time += deltaTime;
        }

        internal static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = 0; timeScale = 1; frameCount = 0; }
    }

    public enum KeyCode
    {
        None, Escape, Space, Return, Backspace, Tab, UpArrow, DownArrow, LeftArrow, RightArrow,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool pointerDown;
        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        /// <summary>
        /// The name is parsed as a KeyCode name ignoring case, and a single digit becomes its Alpha
        /// key, so "space" or "a" work but Unity names such as "up" or "enter" give false; an
        /// unknown name also gives false here, where Unity throws an ArgumentException.
        /// </summary>
        public static bool GetKeyDown(string name)
        {
            string key = name.Length == 1 && char.IsDigit(name[0]) ? "Alpha" + name : name;
            return Enum.TryParse(key, true, out KeyCode code) && keysDown.Contains(code);
        }

        /// <summary>
        /// Only the left button (0) is simulated; any other button always reads as up, unlike
        /// Unity.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && pointerDown; }

        internal static void Reset() { keysDown.Clear(); pointerDown = false; mousePosition = Vector3.zero; }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print("[log] " + message); }
        public static void LogWarning(object message) { Engine.Print("[warning] " + message); }
        public static void LogError(object message) { Engine.Print("[error] " + message); }
    }

    public enum RuntimePlatform { OSXEditor, WindowsEditor, LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.examplestudio.BuddyDash";
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "BuddyDash");
        public static bool isEditor { get { return false; } }

        public static void OpenURL(string url) { Engine.Print("[url] " + url); }

        public static void Quit()
        {
            Engine.Print("[app] quit");
            Engine.RequestQuit();
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>
        /// The path is matched, without its extension, against files in a Resources folder beside
        /// the program, and the result is always a TextAsset, so asking for any other type gives
        /// null, where Unity loads assets of any type.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string root = Path.Combine(AppContext.BaseDirectory, "Resources");
            string file = !Directory.Exists(root) ? null : Directory.GetFiles(root, "*", SearchOption.AllDirectories)
                .FirstOrDefault(f => Path.ChangeExtension(Path.GetRelativePath(root, f), null).Replace('\\', '/') == path);
            return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) } as T;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1080 by 1920 here.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public static class GUI
    {
        // A console has no pointer on a GUI: nothing is ever pressed.
        public static bool Button(Rect position, string text) { return false; }
    }

    public static class ScreenCapture
    {
        // No renderer here: the file name is reported, nothing is drawn.
        public static void CaptureScreenshot(string filename, int superSize) { Engine.Print("[screenshot] " + filename); }
    }

    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();
        // The values are given before the start and never change, so no update is ever raised.
        public static event UpdatedEventHandler Updated { add { } remove { } }

        public static int GetInt(string key, int defaultValue)
        {
            return Engine.RemoteSettingsValues.TryGetValue(key, out object v) ? Convert.ToInt32(v) : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            return Engine.RemoteSettingsValues.TryGetValue(key, out object v) ? Convert.ToString(v) : defaultValue;
        }

    }

    public static class RenderSettings
    {
        public static Color fogColor;
        public static float fogStartDistance;
        public static float fogEndDistance;
        public static Rendering.AmbientMode ambientMode;
        public static Color ambientGroundColor;
        public static Color ambientEquatorColor;
        public static Color ambientSkyColor;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; } = "device-" + Environment.MachineName;
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal System.Collections.IEnumerator routine;
        internal string name;
        internal object wait;
        internal int resumeFrame;
        internal float resumeTime;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        internal readonly float seconds;
        internal float until;
        public WaitForSecondsRealtime(float time) { seconds = time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal System.Threading.Tasks.Task task;
        public bool isDone { get { return task == null || task.IsCompleted; } }
        internal void Complete() { task?.Wait(TimeSpan.FromSeconds(30)); }
    }

    // Web requests go over real HTTP; a frame that waits on one blocks until it is answered, so runs stay repeatable.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        internal static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private readonly System.Threading.Tasks.Task<(string text, string error)> _task;

        public WWW(string url)
        {
            _task = System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    var response = await Http.GetAsync(url);
                    string body = await response.Content.ReadAsStringAsync();
                    return response.IsSuccessStatusCode ? (body, null) : (body, ((int)response.StatusCode) + " " + response.ReasonPhrase);
                }
                catch (Exception e) { return ("", e.Message); }
            });
        }

        public override bool keepWaiting { get { _task.Wait(TimeSpan.FromSeconds(30)); return false; } }
        public string text { get { return _task.Result.text; } }
        public string error { get { return _task.Result.error; } }
        // No native resources here to release.
        public void Dispose() { }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays on until Pause or Stop, while Unity clears it by itself when a clip that
        /// does not loop ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }

    public class Material : Object { }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        [SerializeField] private bool _enabled = true;
        public Material material;
        public bool enabled { get { return _enabled; } set { _enabled = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        [SerializeField] private bool _emissionEnabled = true;
        [SerializeField] private float _rate = 10f;
        public bool isPlaying { get; private set; }

        public void Play() { Play(true); }
        /// <summary>
        /// withChildren is ignored, isPlaying stays true until Stop, and Emit does nothing.
        /// </summary>
        public void Play(bool withChildren) { isPlaying = true; }
        public void Stop(bool withChildren) { isPlaying = false; }
        public void Emit(int count) { }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public struct EmissionModule
        {
            private readonly ParticleSystem _system;
            internal EmissionModule(ParticleSystem system) { _system = system; }
            public bool enabled { get { return _system._emissionEnabled; } set { _system._emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return _system._rate; } set { _system._rate = value.constant; } }
        }

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum AmbientMode { Skybox, Trilight, Flat, Custom }
}
