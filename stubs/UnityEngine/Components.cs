// A plain stand-in for the Unity engine, not the engine itself: renderers, particles, audio, animation and the
// camera keep the state that the game's scripts set; nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        Material _material;
        public Material material => _material ??= new Material();
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }

        public Vector3 GetPosition(int index) => positions[index];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        /// <summary>The box around the line's points.</summary>
        public Bounds bounds
        {
            get
            {
                if (positions.Length == 0)
                    return new Bounds(Vector3.zero, Vector3.zero);
                Vector3 min = positions[0], max = positions[0];
                foreach (var p in positions)
                {
                    min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                    max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    /// <summary>Its modules are views that write through to the system.</summary>
    public class ParticleSystem : Component
    {
        bool emitting;
        Color startColor = Color.white;
        float startSize = 1, startSpeed = 5;
        Gradient colorOverLifetimeColor;

        public EmissionModule emission => new EmissionModule { system = this };
        public MainModule main => new MainModule { system = this };
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule { system = this };

        public struct MinMaxCurve
        {
        }

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get => system.emitting; set => system.emitting = value; }
            /// <summary>
            /// Always reads as an empty curve and cannot be set in this stub, whereas Unity's
            /// emission rate can be read and set.
            /// </summary>
            public MinMaxCurve rateOverTime => default;
        }

        public struct MainModule
        {
            internal ParticleSystem system;
            public Color startColor { get => system.startColor; set => system.startColor = value; }
            public float startSize { get => system.startSize; set => system.startSize = value; }
            public float startSpeed { get => system.startSpeed; set => system.startSpeed = value; }
        }

        public struct ColorOverLifetimeModule
        {
            internal ParticleSystem system;
            public Gradient color { get => system.colorOverLifetimeColor; set => system.colorOverLifetimeColor = value; }
        }
    }

    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        float playedAt = float.NegativeInfinity;

        public void Play() => playedAt = Engine.time;

        /// <summary>True while the clip's length runs after Play.</summary>
        public bool isPlaying => clip && Engine.time - playedAt < clip.length;
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        Dictionary<string, int> triggered = new Dictionary<string, int>();

        public void SetTrigger(string name) => triggered[name] = Engine.frameCount;

        /// <summary>A trigger reads true in the frame it was set; the next frame's animation takes it.</summary>
        public bool GetBool(string name) => triggered.TryGetValue(name, out int frame) && frame == Engine.frameCount;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 in this stub; Unity reports the real screen or window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }
}
