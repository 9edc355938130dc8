// Stand-in for the Unity engine (not rebuilt: no rendering, no sound, no physics), written from the game's calls.
// Rendering, camera, particle, collider and audio components: plain holders of the values the scripts set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    /// <summary>Holds a size only: pixels are not kept.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
        }

        public TextureFormat format { get; }

        /// <summary>
        /// The body is empty, so no pixels are read into the texture, unlike Unity, which copies
        /// the chosen rectangle of the active render target into it; the texture keeps only its
        /// size and format.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
        }

        /// <summary>
        /// Nothing happens here, unlike Unity, where Apply uploads the texture's changed pixels to
        /// the graphics card.
        /// </summary>
        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name };
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// This stub always returns a new Shader that carries the given name, even for a name no
        /// shader has, unlike Unity, which returns null when it cannot find the shader.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            mainTexture = source.mainTexture;
            name = source.name;
        }

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
    }

    public class Font : Object
    {
        public Material material { get; set; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }

        /// <summary>Unity copies the shared material on first access; here both are the same object.</summary>
        public Material material
        {
            get { return sharedMaterial; }
            set { sharedMaterial = value; }
        }

        public int sortingOrder { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        private List<Vector3> positions = new List<Vector3>();

        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        public int positionCount
        {
            get { return positions.Count; }
            set
            {
                while (positions.Count < value)
                {
                    positions.Add(Vector3.zero);
                }
                if (positions.Count > value)
                {
                    positions.RemoveRange(value, positions.Count - value);
                }
            }
        }

        public void SetVertexCount(int count) => positionCount = Math.Max(0, count);

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public Font font { get; set; }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera of the scene tagged "MainCamera", else the first enabled one.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Component c in PlayerLoop.SceneComponents(false))
                {
                    if (c is Camera camera && camera.enabled)
                    {
                        if (camera.CompareTag("MainCamera"))
                        {
                            return camera;
                        }
                        // Unity's Camera.main gives null when no enabled camera has the MainCamera
                        // tag; this stub instead falls back to the first enabled camera it meets.
                        first ??= camera;
                    }
                }
                return first;
            }
        }

        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);

        /// <summary>Identity mapping (there is no projection here).</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public enum ParticleSystemStopAction
    {
        None,
        Disable
    }

    /// <summary>No particles are drawn: a played system only runs for its duration (5 s, Unity's
    /// default), then stops and applies its stop action.</summary>
    public class ParticleSystem : Component
    {
        private const float duration = 5f;
        private ParticleSystemStopAction stopAction;
        private double stopTime = -1;

        public Color startColor { get; set; } = Color.white;
        public MainModule main => new MainModule(this);

        public void Play()
        {
            if (stopTime < 0)
            {
                PlayerLoop.OnLateTick += Tick;
            }
            // Calling Play again while the system is running pushes the stop time 5 s past the
            // current time, and the handler is added only once. In this stub a played system
            // always stops after one fixed 5 s duration, whereas Unity keeps a looping system
            // playing and uses the system's own duration.
            stopTime = Time.timeAsDouble + duration;
        }

        private void Tick(float deltaTime, float unscaledDeltaTime)
        {
            if (Time.timeAsDouble < stopTime)
            {
                return;
            }
            PlayerLoop.OnLateTick -= Tick;
            stopTime = -1;
            if (stopAction == ParticleSystemStopAction.Disable && !destroyed)
            {
                gameObject.SetActive(false);
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public ParticleSystemStopAction stopAction
            {
                get { return system.stopAction; }
                set { system.stopAction = value; }
            }
        }
    }

    public class Collider2D : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class CircleCollider2D : Collider2D
    {
    }

    public class AudioClip : Object
    {
    }

    /// <summary>Silent: plays nothing.</summary>
    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
