// A plain stand-in for the Unity engine, which these machines lack. It is not Unity: it has no
// physics, renderer or audio output, only the members the game's scripts call, plus Engine, what a
// host (example/) needs to create objects, call Awake, Start and Update and step coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {

    public class Object {
        public string name;
        public bool destroyed { get; private set; }

        // Takes the object, and a GameObject's scripts, out of the running frames at once.
        public static void Destroy(Object obj) {
            obj.destroyed = true;
            MonoBehaviour.live.RemoveAll(b => b == obj || b.gameObject == obj);
        }
    }

    public class GameObject : Object {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public readonly Transform transform;

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        /// <summary>
        /// Only sets the flag. Unlike Unity, scripts on an inactive object still get Update and
        /// coroutine steps here.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        public T AddComponent<T>() where T : Component, new() {
            T component = new T { gameObject = this };
            // Unity runs Awake inside AddComponent; here Awake and Start wait for the next
            // Engine.Begin or Frame.
            if (component is MonoBehaviour behaviour) MonoBehaviour.live.Add(behaviour);
            return component;
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class Transform : Component {
        public Vector3 position;

        public void Translate(Vector3 translation) { position += translation; }
    }

    public record struct Vector3(float x, float y, float z) {
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 operator *(Vector3 v, float d) => new Vector3(v.x * d, v.y * d, v.z * d);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public record struct Color(float r, float g, float b, float a) {
        public static Color grey => new Color(0.5f, 0.5f, 0.5f, 1);
        public static Color white => new Color(1, 1, 1, 1);
    }

    public class Sprite : Object { }
    public class Collider2D : Component { }
    public class Collision2D { public GameObject gameObject; }

    public class AudioSource : Component {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public static class Time {
        /// <summary>
        /// The host sets this once and it never changes, so unlike Unity it is not 0 while
        /// timeScale is 0.
        /// </summary>
        public static float deltaTime;
        public static float timeScale = 1;
    }

    // Kept in memory only.
    public static class PlayerPrefs {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        static T Get<T>(string key, T defaultValue) => prefs.TryGetValue(key, out object value) && value is T stored ? stored : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static void SetFloat(string key, float value) { prefs[key] = value; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static void DeleteAll() { prefs.Clear(); }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }
    public static class Screen { public static int sleepTimeout; }
    public enum RuntimePlatform { LinuxPlayer, Android }
    public static class Application { public static RuntimePlatform platform; }
    public enum KeyCode { None, Escape }

    public static class Input {
        public static KeyCode heldKey;
        public static bool GetKey(KeyCode key) => key == heldKey;
    }

    // While allowSceneActivation is false a loading scene stands at exactly 0.9; once it is
    // allowed, the frame's end makes it the active scene.
    public class AsyncOperation {
        internal string sceneName;
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }
        public float progress => isDone ? 1 : 0.9f;
    }

    public class MonoBehaviour : Component {
        internal static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
        readonly List<IEnumerator> routines = new List<IEnumerator>();
        internal bool started;

        public void StartCoroutine(IEnumerator routine) {
            if (routine.MoveNext()) routines.Add(routine);
        }

        /// <summary>
        /// Every yielded value, whether null or WaitForSeconds, waits exactly one frame here,
        /// unlike Unity.
        /// </summary>
        internal void StepCoroutines() { routines.RemoveAll(routine => !routine.MoveNext()); }

        // Calls the script's own method of that name, public or not, with no or one argument.
        public void SendMessage(string methodName, object value = null) {
            // Unity sends the message to every script on the GameObject and by default logs an
            // error when none has the method; this calls only this script and does nothing when
            // the method is missing.
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
        }
    }

    // The host's side: a fresh scene, Awake and Start of new scripts, and one frame.
    public static class Engine {

        public static void Reset(string sceneName) {
            MonoBehaviour.live.Clear();
            SceneManager.loading.Clear();
            SceneManager.activeScene = sceneName;
            Time.timeScale = 1;
            Input.heldKey = KeyCode.None;
        }

        public static void Begin() {
            List<MonoBehaviour> fresh = MonoBehaviour.live.FindAll(b => !b.started);
            fresh.ForEach(b => Call(b, "Awake"));
            fresh.ForEach(b => { b.started = true; Call(b, "Start"); });
        }

        public static void Frame() {
            Begin();
            foreach (MonoBehaviour b in MonoBehaviour.live.ToArray()) {
                if (MonoBehaviour.live.Contains(b)) Call(b, "Update");
            }
            foreach (MonoBehaviour b in MonoBehaviour.live.ToArray()) b.StepCoroutines();
            SceneManager.Activate();
        }

        // As in Unity, a script's exception is logged and the frame goes on.
        static void Call(MonoBehaviour b, string methodName) {
            try {
                b.SendMessage(methodName);
            }
            catch (TargetInvocationException e) {
                Console.Error.WriteLine(b.GetType().Name + "." + methodName + ": " + e.InnerException.Message);
            }
        }
    }
}

namespace UnityEngine.SceneManagement {

    public static class SceneManager {
        public static string activeScene = "";
        internal static readonly List<AsyncOperation> loading = new List<AsyncOperation>();

        /// <summary>
        /// Switches at once, while Unity finishes the load in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName) { activeScene = sceneName; }

        public static AsyncOperation LoadSceneAsync(string sceneName) {
            AsyncOperation operation = new AsyncOperation { sceneName = sceneName };
            loading.Add(operation);
            return operation;
        }

        internal static void Activate() {
            foreach (AsyncOperation operation in loading.FindAll(o => o.allowSceneActivation)) {
                activeScene = operation.sceneName;
                operation.isDone = true;
                loading.Remove(operation);
            }
        }
    }
}

namespace UnityEngine.UI {

    public class Image : Component {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : Component { public Image image; }
    public class Slider : Component { public float value; }
    public class Text : Component { public string text = ""; }
}
