// A stand-in for the Unity engine: objects, components, the frame loop, trigger checks and a text
// view in place of rendering.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine {
    public class Object {
        public string name { get; set; }

        public static void Destroy(Object obj) {
            Engine.Destroy(obj);
        }
    }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name) {
            this.name = name;
            Engine.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        /// <summary>
        /// Only the flag changes: no OnEnable or OnDisable is sent, unlike Unity.
        /// </summary>
        public void SetActive(bool value) {
            activeSelf = value;
        }

        public T GetComponent<T>() where T : class {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// No Awake or OnEnable is sent as the component is added, unlike Unity, which calls Awake
        /// at once on an active object; scripts here wait for Start at the next StartScripts.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() {
            T component = new T { gameObject = this };
            components.Add(component);
            Engine.components.Add(component);
            return component;
        }

        /// <summary>
        /// The active object of that name in the scene, or null.
        /// </summary>
        public static GameObject Find(string name) {
            return Engine.objects.Find(o => o.activeSelf && o.name == name);
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() where T : class {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component {
        internal bool started;

        public static void print(object message) {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// There is no parenting: localPosition is the position.
    /// </summary>
    public class Transform : Component {
        public Vector3 position { get; set; }
        public Vector3 localPosition { get => position; set => position = value; }
        /// <summary>
        /// Angles are kept exactly as summed and never wrapped, so they can go negative or past
        /// 360; Unity reports eulerAngles between 0 and 360.
        /// </summary>
        public Vector3 eulerAngles { get; set; }

        /// <summary>
        /// Moves in world space, whereas Unity's Translate with no Space given moves along the
        /// object's own rotated axes.
        /// </summary>
        public void Translate(Vector3 translation) {
            position += translation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) {
            eulerAngles += new Vector3(xAngle, yAngle, zAngle);
        }

        /// <summary>
        /// relativeTo is ignored and the angles are simply added, unlike Unity, which turns about
        /// world or local axes as asked.
        /// </summary>
        public void Rotate(Vector3 eulers, Space relativeTo) {
            eulerAngles += eulers;
        }
    }

    /// <summary>
    /// Runs frames over the scene's objects and shows them as text.
    /// </summary>
    public static class Engine {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly HashSet<(CharacterController, SphereCollider)> inside = new HashSet<(CharacterController, SphereCollider)>();
        internal static bool inFrame;

        /// <summary>
        /// Starts new scripts, sends the trigger messages, updates every script of an active object
        /// in the order they were made, then carries out the frame's Destroy calls and scene load.
        /// </summary>
        public static void Frame(float deltaTime) {
            Time.deltaTime = deltaTime;
            inFrame = true;
            StartScripts();
            Triggers();
            foreach (MonoBehaviour script in Scripts()) {
                if (script.started && script.gameObject.activeSelf) {
                    Send(script, "Update");
                }
            }
            inFrame = false;
            doomed.ForEach(Remove);
            doomed.Clear();
            Input.EndFrame();
            SceneManagement.SceneManager.LoadPending();
        }

        internal static void StartScripts() {
            foreach (MonoBehaviour script in Scripts()) {
                if (!script.started) {
                    script.started = true;
                    Send(script, "Start");
                }
            }
        }

        static List<MonoBehaviour> Scripts() {
            return components.OfType<MonoBehaviour>().Where(s => s.gameObject.activeSelf).ToList();
        }

        static void Send(MonoBehaviour script, string message, params object[] args) {
            MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        /// <summary>
        /// A CharacterController is inside a SphereCollider while their positions are closer than its
        /// radius; a collider destroyed or deactivated is dropped without a message.
        /// </summary>
        static void Triggers() {
            inside.RemoveWhere(pair => !Live(pair.Item1) || !Live(pair.Item2));
            foreach (CharacterController controller in components.OfType<CharacterController>().Where(Live).ToList()) {
                foreach (SphereCollider sphere in components.OfType<SphereCollider>().Where(Live).ToList()) {
                    if (sphere.gameObject == controller.gameObject) {
                        continue;
                    }
                    bool within = Vector3.Distance(controller.transform.position, sphere.transform.position) < sphere.radius;
                    if (within && inside.Add((controller, sphere))) {
                        // Only the controller's object gets the message; Unity sends trigger
                        // messages to the scripts on both objects.
                        Broadcast(controller.gameObject, "OnTriggerEnter", sphere);
                    }
                    else if (!within && inside.Remove((controller, sphere))) {
                        Broadcast(controller.gameObject, "OnTriggerExit", sphere);
                    }
                }
            }
        }

        static bool Live(Component component) {
            return component.gameObject.activeSelf && components.Contains(component);
        }

        static void Broadcast(GameObject obj, string message, Collider other) {
            foreach (MonoBehaviour script in obj.components.OfType<MonoBehaviour>().ToList()) {
                Send(script, message, other);
            }
        }

        /// <summary>
        /// Inside a frame an object goes at its end; outside one, at once.
        /// </summary>
        internal static void Destroy(Object obj) {
            if (inFrame) {
                doomed.Add(obj);
            }
            else {
                Remove(obj);
            }
        }

        static void Remove(Object obj) {
            if (obj is GameObject gameObject) {
                objects.Remove(gameObject);
                components.RemoveAll(gameObject.components.Contains);
            }
            else if (obj is Component component) {
                component.gameObject.components.Remove(component);
                components.Remove(component);
            }
        }

        internal static void Clear() {
            objects.Clear();
            components.Clear();
            doomed.Clear();
            inside.Clear();
        }

        /// <summary>
        /// One line for each active object: its name and position, then its rotation, texture and
        /// offset, an alpha below 1 and its text, where it has them.
        /// </summary>
        public static string View() {
            StringBuilder view = new StringBuilder();
            foreach (GameObject obj in objects.Where(o => o.activeSelf)) {
                view.Append(obj.name).Append(' ').Append(Show(obj.transform.position));
                Vector3 angles = obj.transform.eulerAngles;
                if (angles.x != 0 || angles.y != 0 || angles.z != 0) {
                    view.Append(" rotation ").Append(Show(angles));
                }
                Material material = obj.GetComponent<Renderer>()?.material;
                if (material?.mainTexture != null) {
                    Vector2 offset = material.mainTextureOffset;
                    view.Append(" texture ").Append(material.mainTexture.name).Append(" offset ").Append(Show(offset.x, offset.y));
                }
                float alpha = material?.color.a ?? obj.GetComponent<Image>()?.color.a ?? 1;
                if (alpha < 1) {
                    view.Append(" alpha ").Append(Show(alpha));
                }
                string text = obj.GetComponent<TextMesh>()?.text;
                if (!string.IsNullOrEmpty(text)) {
                    view.Append(" \"").Append(text).Append('"');
                }
                view.AppendLine();
            }
            return view.ToString();
        }

        static string Show(Vector3 v) {
            return Show(v.x, v.y, v.z);
        }

        static string Show(params float[] values) {
            string shown = string.Join(", ", values.Select(v => v.ToString("0.##", CultureInfo.InvariantCulture)));
            return values.Length == 1 ? shown : "(" + shown + ")";
        }
    }
}
