// Stand-in for UnityEngine (core, UI, Video, SceneManagement, Events): plain objects with no
// renderer. GameObjects hold components, AddComponent calls Awake, Destroy calls OnDestroy,
// scenes hold root objects and SceneManager raises sceneLoaded as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<Object> Live = new List<Object>();
        internal bool destroyed;
        public virtual string name { get; set; }

        public Object() { Live.Add(this); }

        public static implicit operator bool(Object value) => !IsNull(value);
        public static bool operator ==(Object left, Object right) => IsNull(left) ? IsNull(right) : !IsNull(right) && ReferenceEquals(left, right);
        public static bool operator !=(Object left, Object right) => !(left == right);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        static bool IsNull(Object value) => ReferenceEquals(value, null) || value.destroyed;

        /// <summary>
        /// The object is gone at once here, while Unity's Destroy waits until the end of the
        /// current frame.
        /// </summary>
        public static void Destroy(Object target)
        {
            if (IsNull(target)) return;
            if (target is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToArray()) Destroy(child.gameObject);
                foreach (Component component in gameObject.components.ToArray()) Destroy(component);
                gameObject.scene.data.roots.Remove(gameObject);
            }
            if (target is Component owned && !(target is Transform))
            {
                owned.gameObject.components.Remove(owned);
                MonoBehaviour.Invoke(owned, "OnDestroy");
            }
            target.destroyed = true;
            Live.Remove(target);
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object =>
            Live.OfType<T>().Where(item => !(item is Component component) || includeInactive || component.gameObject.activeInHierarchy).ToArray();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.Live.OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        internal Scene ownScene;
        public Scene scene => transform.parent == null ? ownScene : transform.parent.gameObject.scene;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, so UI text always has one.
            transform = new RectTransform { owner = this };
            components.Add(transform);
            ownScene = SceneManager.GetActiveScene();
            ownScene.data.roots.Add(this);
        }

        /// <summary>
        /// No OnEnable or OnDisable is called here, though Unity calls them when SetActive changes
        /// the state.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        // Calls the named method on every component of the object, as Unity's SendMessage does.
        public void SendMessage(string methodName)
        {
            // A component without the method is skipped silently here; Unity's SendMessage logs an
            // error when no component receives it.
            foreach (Component component in components.ToArray()) MonoBehaviour.Invoke(component, methodName);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            components.Add(component);
            // Awake runs at once even when the object is inactive, and OnEnable and Start are
            // never called; Unity delays Awake until the object is active, then calls OnEnable,
            // and calls Start before the first Update.
            MonoBehaviour.Invoke(component, "Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => transform.GetComponentsInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public Component GetComponentInParent(Type type)
        {
            for (Transform node = transform; node != null; node = node.parent)
            {
                Component found = node.gameObject.GetComponent(type);
                if (found != null) return found;
            }
            return null;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(transform, found, includeInactive);
            return found.ToArray();
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        static void Collect<T>(Transform node, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !node.gameObject.activeSelf) return;
            found.AddRange(node.gameObject.components.OfType<T>());
            foreach (Transform child in node.children) Collect(child, found, includeInactive);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 position;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            if (parent != null) parent.children.Remove(this);
            else gameObject.ownScene.data.roots.Remove(gameObject);
            if (newParent == null) gameObject.ownScene = gameObject.scene;
            parent = newParent;
            if (newParent != null) newParent.children.Add(this);
            else gameObject.ownScene.data.roots.Add(gameObject);
        }

        public bool IsChildOf(Transform other)
        {
            for (Transform node = this; node != null; node = node.parent)
                if (node == other) return true;
            return false;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax, pivot, offsetMin, offsetMax, sizeDelta = new Vector2(100f, 100f);
        /// <summary>
        /// The anchor span is scaled by a fixed 100 here, whereas Unity sizes it from the parent
        /// rectangle; for example, anchors 0 to 1 with zero offsets and the default sizeDelta give
        /// a width of 100 + 100 = 200.
        /// </summary>
        public Rect rect => new Rect(0f, 0f,
            sizeDelta.x + (anchorMax.x - anchorMin.x) * 100f + offsetMax.x - offsetMin.x,
            sizeDelta.y + (anchorMax.y - anchorMin.y) * 100f + offsetMax.y - offsetMin.y);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal static void Invoke(Component component, string message) =>
            component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(component, null);

        // Runs the coroutine to its end: this host has no frame clock, so a wait is already over.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var stack = new Stack<IEnumerator>();
            stack.Push(routine);
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext()) stack.Pop();
                else if (top.Current is IEnumerator nested) stack.Push(nested);
            }
            return new Coroutine();
        }
    }

    public sealed class Coroutine { }
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Animator : Behaviour { }
    public class ScriptableObject : Object { }
    public class Texture : Object { public int width, height; }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public class Material : Object
    {
        public Texture mainTexture;
    }
    public class AudioClip : Object
    {
        public float length;
    }
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float time, pitch = 1f;
        public bool isPlaying;
        /// <summary>
        /// Plays nothing here, unlike Unity.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }

    // The frame clock: the host advances it once a frame.
    public static class Time
    {
        public static float time;
        public static float deltaTime;
    }

    public static class ImageConversion
    {
        // Reads the size from a PNG header; this stand-in keeps no pixels.
        public static bool LoadImage(Texture2D texture, byte[] data)
        {
            // JPEG data returns false here, though Unity's LoadImage reads JPG as well as PNG.
            if (data == null || data.Length < 24 || data[1] != (byte)'P' || data[2] != (byte)'N' || data[3] != (byte)'G') return false;
            texture.width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            texture.height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0f, 0f);
        public static Vector2 one => new Vector2(1f, 1f);
    }
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }
    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Vector4 zero => new Vector4(0f, 0f, 0f, 0f);
    }
    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }
    public static class Mathf
    {
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.Profiling
{
    public static class Profiler { }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour { }
    public class Image : Graphic { }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object { }
    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;
        public double time;
        public bool isPlaying;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        internal readonly List<GameObject> roots = new List<GameObject>();
        internal string name;
        internal bool isLoaded;
    }

    public struct Scene
    {
        internal SceneData data;
        public string name => data.name;
        public bool isLoaded => data.isLoaded;
        public GameObject[] GetRootGameObjects() => data.roots.ToArray();
    }

    public static class SceneManager
    {
        static Scene active = new Scene { data = new SceneData { name = "SampleScene", isLoaded = true } };
        static readonly List<Scene> scenes = new List<Scene> { active };

        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;
        public static void SetActiveScene(Scene scene) => active = scene;

        // Objects made while a created scene is active go into it; LoadScene marks it loaded and raises sceneLoaded.
        public static Scene CreateScene(string name)
        {
            var scene = new Scene { data = new SceneData { name = name } };
            scenes.Add(scene);
            return scene;
        }

        /// <summary>
        /// A name not yet created makes a new empty scene, and Single mode unloads nothing; Unity
        /// loads only scenes in the build, unloads the others in Single mode, and finishes the load
        /// on the next frame.
        /// </summary>
        public static void LoadScene(string name, LoadSceneMode mode)
        {
            Scene loaded = scenes.FindLast(scene => scene.name == name);
            if (loaded.data == null) loaded = CreateScene(name);
            loaded.data.isLoaded = true;
            sceneLoaded?.Invoke(loaded, mode);
        }
    }
}
