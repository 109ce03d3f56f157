// A stand-in for the Unity engine: art, sound, colliders, text, UI images and scenes.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Texture : Object {
    }

    public class Material {
        public Color color = new Color(1, 1, 1, 1);
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = new Vector2(1, 1);
    }

    public class Renderer : Component {
        public Material material = new Material();
    }

    public class MeshRenderer : Renderer {
    }

    public class AudioClip : Object {
        public bool LoadAudioData() {
            return true;
        }
    }

    /// <summary>
    /// Playing prints the clip's name in place of sound.
    /// </summary>
    public class AudioSource : Component {
        public AudioClip clip;

        public void Play() {
            Console.WriteLine("sound: " + clip.name);
        }
    }

    public class Collider : Component {
    }

    public class SphereCollider : Collider {
        public float radius = 0.5f;
    }

    /// <summary>
    /// Moves with no walls; the floor is y = 0.
    /// </summary>
    public class CharacterController : Collider {
        public bool isGrounded { get; private set; }

        public void Move(Vector3 motion) {
            Vector3 position = transform.position + motion;
            isGrounded = position.y <= 0;
            if (isGrounded) {
                position.y = 0;
            }
            transform.position = position;
        }
    }

    public class TextMesh : Component {
        public string text = "";
    }
}

namespace UnityEngine.UI {
    public class Image : Component {
        public Color color = new Color(1, 1, 1, 1);
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public string name { get; internal set; }
    }

    /// <summary>
    /// A scene is a name and the code that builds it, registered by the start. A load asked for in
    /// a frame happens at its end and drops every object first; outside a frame it happens at once.
    /// The new scene's scripts start as soon as it is built, so nothing can come before their Start.
    /// </summary>
    public static class SceneManager {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string active, pending;

        public static void Register(string sceneName, Action build) {
            scenes[sceneName] = build;
        }

        public static Scene GetActiveScene() {
            return new Scene { name = active };
        }

        public static void LoadScene(string sceneName) {
            pending = sceneName;
            if (!Engine.inFrame) {
                LoadPending();
            }
        }

        internal static void LoadPending() {
            if (pending != null) {
                Engine.Clear();
                active = pending;
                pending = null;
                scenes[active]();
                Engine.StartScripts();
            }
        }
    }
}
