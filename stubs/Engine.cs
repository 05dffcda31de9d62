// Stands in for the Unity engine (not on these machines): objects, components, transforms, rendering, camera, time,
// 2D physics, scene manager, Input System, UI and event system, with only the members that the game and the start call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        public string name;

        /// <summary>Removes a GameObject, with its children, from the scene.</summary>
        public static void Destroy(Object obj)
        {
            // Removes at once, and only GameObjects: a component passed here matches no object and
            // stays, where Unity waits to the end of the frame and can destroy a single component.
            GameObject.live.RemoveAll(g => { for (Transform t = g.transform; t != null; t = t.parent) if (t.gameObject == obj) return true; return false; });
        }

        public static void DontDestroyOnLoad(Object target) { ((GameObject)target).kept = true; }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.live.Where(g => g.activeInHierarchy).SelectMany(g => g.components.Prepend<Object>(g)).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        public string tag = "Untagged";
        public readonly Transform transform;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy { get { return activeSelf && live.Contains(this) && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            live.Add(this);
        }

        public void SetActive(bool value) { activeSelf = value; }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class { return components.OfType<T>().FirstOrDefault(); }

        public static GameObject Find(string name) { return live.FirstOrDefault(g => g.name == name && g.activeInHierarchy); }

        public static GameObject[] FindGameObjectsWithTag(string tag) { return live.Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }

        /// <summary>Calls the method of that name on every script of this object; an inactive object gets nothing.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A method name that no script has is skipped silently here, where Unity's SendMessage
            // with its default option reports an error.
            foreach (Component component in components.ToArray())
            {
                if (!activeInHierarchy) return;
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method != null) method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        // To the log, where a player's log file would hold it.
        public static void print(object message) { System.Diagnostics.Trace.WriteLine(message); }
    }

    /// <summary>A child's world position follows its parent's position and z rotation.</summary>
    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;
        private float localAngle;

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + Turn(localPosition, parent.rotation.eulerAngles.z); }
            set { localPosition = parent == null ? value : Turn(value - parent.position, -parent.rotation.eulerAngles.z); }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(0, 0, localAngle + (parent == null ? 0 : parent.rotation.eulerAngles.z)); }
            set { localAngle = value.eulerAngles.z - (parent == null ? 0 : parent.rotation.eulerAngles.z); }
        }

        private static Vector3 Turn(Vector3 v, float degrees)
        {
            float cos = MathF.Cos(degrees / Mathf.Rad2Deg), sin = MathF.Sin(degrees / Mathf.Rad2Deg);
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }
    }

    public static class Time { public static float deltaTime; }

    public static class Cursor { public static bool visible = true; }

    public static class Application
    {
        public static event Action quitting;
        /// <summary>
        /// Only raises quitting; the process keeps running, where Unity's built player shuts down.
        /// </summary>
        public static void Quit() { quitting?.Invoke(); }
    }

    public class Material { public Color color = Color.white; }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
        public Color color = Color.white;
        public readonly Material material = new Material();
    }

    /// <summary>An orthographic camera: orthographicSize world units from the screen's centre to its top edge.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        /// <summary>
        /// Fixed at 800 by 600 in this stub, where Unity's camera takes its pixel size from the
        /// screen.
        /// </summary>
        public int pixelWidth = 800, pixelHeight = 600;

        public static Camera main { get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); } }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            float unitsPerPixel = orthographicSize * 2 / pixelHeight;
            Vector3 offset = new Vector3((screen.x - pixelWidth / 2f) * unitsPerPixel, (screen.y - pixelHeight / 2f) * unitsPerPixel, screen.z);
            return transform.position + offset;
        }
    }

    /// <summary>A circle collider; a trigger reports overlaps without being a solid contact.</summary>
    public class Collider2D : Behaviour
    {
        public float radius = 0.5f;
        public bool isTrigger;
    }

    public class Collision2D { public GameObject gameObject; }

    public static class Physics2D
    {
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>Each pair of active colliders that overlaps now and did not at the last step sends both objects a message.</summary>
        public static void Simulate(float step)
        {
            // The step is ignored and nothing moves; only Enter messages are sent, never Stay or
            // Exit ones as Unity sends.
            Collider2D[] colliders = Object.FindObjectsOfType<Collider2D>();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                    if (Vector3.Distance((Vector2)colliders[i].transform.position, (Vector2)colliders[j].transform.position) < colliders[i].radius + colliders[j].radius)
                        now.Add((colliders[i], colliders[j]));
            foreach ((Collider2D a, Collider2D b) in now.Except(touching).ToArray())
            {
                if (a.isTrigger || b.isTrigger)
                {
                    a.gameObject.SendMessage("OnTriggerEnter2D", b);
                    b.gameObject.SendMessage("OnTriggerEnter2D", a);
                }
                else
                {
                    a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                    b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                }
            }
            touching = now;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        private static Scene active;

        // The host builds the loaded scene's objects.
        public static event Action<Scene> sceneLoaded;

        public static Scene GetActiveScene() { return active; }

        // Every object not kept by DontDestroyOnLoad goes.
        public static void LoadScene(string sceneName)
        {
            // Loads at once, before returning, where Unity finishes a scene load in the next
            // frame.
            GameObject.live.RemoveAll(g => !g.kept);
            active = new Scene { name = sceneName };
            sceneLoaded?.Invoke(active);
        }
    }
}

namespace UnityEngine.InputSystem.Controls
{
    // The host sets a control's value.
    public class Vector2Control
    {
        public Vector2 value;
        public Vector2 ReadValue() { return value; }
    }
}

namespace UnityEngine.InputSystem
{
    // A float reads the control's x; a disabled action reads default.
    public class InputAction
    {
        private readonly Vector2Control control;
        private bool enabled;

        public InputAction(Vector2Control control) { this.control = control; }

        public void Enable() { enabled = true; }

        public T ReadValue<T>() where T : struct
        {
            if (!enabled) return default;
            Vector2 value = control.ReadValue();
            return typeof(T) == typeof(float) ? (T)(object)value.x : (T)(object)value;
        }
    }

    public class Gamepad
    {
        public static readonly List<Gamepad> all = new List<Gamepad>();
    }

    public class Mouse
    {
        public static readonly Mouse current = new Mouse();
        public readonly Vector2Control position = new Vector2Control();
    }
}

namespace UnityEngine.InputSystem.LowLevel
{
    // PlayerScript names this namespace and calls nothing in it.
    public struct InputState { }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour { }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        public GameObject currentSelectedGameObject { get; private set; }

        void Awake() { current = this; }

        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
    }

    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }

    public interface IDragHandler { void OnDrag(PointerEventData eventData); }

    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}
