// Stand-in for the Unity engine (not Unity's code): materials, renderers, textures, cameras,
// animators and particle systems. Nothing is drawn: these keep the values the scripts set and
// work out what the scripts read (camera rays, viewport points). Written from the calls that src/ makes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureOffset;

        internal Material(string name) => this.name = name;

        internal Material(Material source) : this(source.name + " (Instance)")
        {
            color = source.color;
            mainTextureOffset = source.mainTextureOffset;
        }
    }

    public class Renderer : Component
    {
        bool isEnabled = true;
        Material[] shared = new Material[1];
        [NonSerialized] bool[] own = new bool[1];

        public bool enabled { get => isEnabled; set => isEnabled = value; }

        public Material sharedMaterial
        {
            get => shared[0];
            set
            {
                shared[0] = value;
                own[0] = false;
            }
        }

        // Reading material gives the renderer its own copy the first time, as in Unity.
        public Material material
        {
            get => materials[0];
            set => sharedMaterial = value;
        }

        public Material[] materials
        {
            get
            {
                if (own == null || own.Length != shared.Length)
                    own = new bool[shared.Length];
                for (int i = 0; i < shared.Length; i++)
                    if (!own[i] && shared[i] != null)
                    {
                        shared[i] = new Material(shared[i]);
                        own[i] = true;
                    }
                return (Material[])shared.Clone();
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        [NonSerialized] internal RenderTexture readFrom;
        [NonSerialized] internal bool applied;

        internal Texture2D(string name) => this.name = name;

        // Copies nothing: it notes the render texture it read from.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            readFrom = RenderTexture.active;
            applied = false;
        }

        public void Apply() => applied = true;
    }

    public class RenderTexture : Texture
    {
        internal RenderTexture(string name) => this.name = name;

        public static RenderTexture active { get; set; }
    }

    /// <summary>
    /// Always 1920 by 1080 in this stub, where Unity reports the size of the actual screen or
    /// window.
    /// </summary>
    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        [NonSerialized] Matrix4x4? projection;
        [NonSerialized] internal int renders;

        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                    if (camera.enabled && camera.gameObject.tag == "MainCamera")
                        return camera;
                return null;
            }
        }

        // A perspective matrix from the field of view, unless one has been set.
        public Matrix4x4 projectionMatrix
        {
            // The clip planes are fixed at 0.3 and 1000 and the orthographic flag is ignored here,
            // while Unity builds an orthographic matrix for an orthographic camera and takes the
            // clip planes from the camera's own settings.
            get
            {
                if (projection.HasValue)
                    return projection.Value;
                float near = 0.3f, far = 1000f;
                float f = 1f / (float)Math.Tan(fieldOfView * Math.PI / 360.0);
                Matrix4x4 m = new Matrix4x4();
                m[0] = f / ((float)Screen.width / Screen.height);
                m[5] = f;
                m[10] = -(far + near) / (far - near);
                m[11] = -1f;
                m[14] = -2f * far * near / (far - near);
                return m;
            }
            set => projection = value;
        }

        // Draws nothing.
        public void Render() => renders++;

        public Vector3 ScreenToViewportPoint(Vector3 position) =>
            new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);

        /// <summary>
        /// This stub always casts perspective rays from the camera's position and ignores
        /// orthographic; Unity casts parallel rays starting at the screen point for an orthographic
        /// camera.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            float aspect = (float)Screen.width / Screen.height;
            Vector3 local = new Vector3((2f * position.x / Screen.width - 1f) * tan * aspect, (2f * position.y / Screen.height - 1f) * tan, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }

        // The screen point that a world point shows at; the host uses it to point the mouse at things.
        internal Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            float aspect = (float)Screen.width / Screen.height;
            float u = local.x / (local.z * tan * aspect), v = local.y / (local.z * tan);
            return new Vector3((u + 1f) * 0.5f * Screen.width, (v + 1f) * 0.5f * Screen.height, local.z);
        }
    }

    public class Animator : Behaviour
    {
        [NonSerialized] internal string state;
        [NonSerialized] internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        /// <summary>
        /// Only records the state name in this stub; unlike Unity, no state starts playing and
        /// nothing changes over time.
        /// </summary>
        public void Play(string stateName) => state = stateName;

        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class ParticleSystem : Component
    {
        internal bool emitting;

        public EmissionModule emission => new EmissionModule(this);

        // Writes through to its particle system, as Unity's module structs do.
        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) => this.system = system;

            public bool enabled { get => system.emitting; set => system.emitting = value; }
        }
    }

    public class Gradient { }
}
