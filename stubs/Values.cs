// A stand-in for the Unity engine: its value types, time, randomness, input and quitting.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y) : this(x, y, 0) {
        }

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public static float Distance(Vector3 a, Vector3 b) {
            Vector3 d = a - b;
            return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }
    }

    public struct Vector2 {
        public float x, y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }
    }

    public struct Color {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public enum Space { World, Self }

    public enum KeyCode { None, Escape }

    public static class Time {
        public static float deltaTime { get; internal set; }
    }

    public static class Random {
        static readonly System.Random random = new System.Random();
        /// <summary>
        /// NextDouble never returns 1, whereas Unity's Random.value can.
        /// </summary>
        public static float value => (float)random.NextDouble();
    }

    /// <summary>
    /// Held by the start: an axis keeps its value until set again; a key is down for one frame.
    /// </summary>
    public static class Input {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        /// <summary>
        /// An axis never set reads 0, and a set value applies at once; Unity throws for an axis not
        /// set up and smooths keyboard axes over time.
        /// </summary>
        public static float GetAxis(string axisName) {
            return axes.GetValueOrDefault(axisName);
        }

        public static bool GetKeyDown(KeyCode key) {
            return pressed.Contains(key);
        }

        public static void SetAxis(string axisName, float value) {
            axes[axisName] = value;
        }

        public static void PressKey(KeyCode key) {
            pressed.Add(key);
        }

        internal static void EndFrame() {
            pressed.Clear();
        }
    }

    public static class Application {
        public static event Action quitting;

        public static void Quit() {
            quitting?.Invoke();
        }
    }
}
