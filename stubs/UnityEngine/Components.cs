// Stand-in for the Unity engine: camera, lights, renderers, assets, audio and particles (data holders
// apart from the camera's projection).
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        internal float fieldOfView = 60f;

        /// <summary>The first enabled, active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return World.FindAll<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }

        private float TanHalfFov { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
        private float Aspect { get { return Screen.height == 0 ? 1 : (float)Screen.width / Screen.height; } }

        /// <summary>Pixels from the bottom-left corner; z is the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = Math.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
            float nx = local.x / (z * TanHalfFov * Aspect);
            float ny = local.y / (z * TanHalfFov);
            return new Vector3((nx + 1) * Screen.width / 2, (ny + 1) * Screen.height / 2, local.z);
        }

        /// <summary>z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float nx = Screen.width == 0 ? 0 : position.x * 2 / Screen.width - 1;
            float ny = Screen.height == 0 ? 0 : position.y * 2 / Screen.height - 1;
            var local = new Vector3(nx * position.z * TanHalfFov * Aspect, ny * position.z * TanHalfFov, position.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>
        /// The ray starts at the camera's position; Unity's ScreenPointToRay starts it on the
        /// camera's near clip plane.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, 1));
            return new Ray(transform.position, far - transform.position);
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
        public float range = 10f;
    }

    public class Renderer : Component
    {
        private Material[] shared = { new Material() };
        [NonSerialized] private bool instanced;

        public bool enabled = true;

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { shared = new[] { value }; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = (Material[])value.Clone(); }
        }

        /// <summary>This renderer's own copy of the first material, made on first use.</summary>
        public Material material
        {
            get
            {
                Instance();
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                instanced = true;
            }
        }

        /// <summary>A new array of this renderer's own materials: writing an element changes nothing.</summary>
        public Material[] materials
        {
            get
            {
                Instance();
                return sharedMaterials;
            }
            set
            {
                sharedMaterials = value;
                instanced = true;
            }
        }

        private void Instance()
        {
            if (!instanced)
            {
                // Each copy keeps its source material's name, whereas Unity adds " (Instance)" to
                // the names of materials it instances for a renderer.
                shared = shared.Select(m => m == null ? null : new Material(m)).ToArray();
                instanced = true;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;

        internal Material()
        {
            name = "Default-Material";
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
        }
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        [NonSerialized] internal byte[] data;

        // Width and height read from a PNG or JPEG header; 1 x 1 otherwise. The bytes are kept.
        internal static Texture2D FromBytes(byte[] bytes)
        {
            int w = 1, h = 1;
            if (bytes.Length > 24 && bytes[0] == 0x89 && bytes[1] == 'P')
            {
                w = (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19];
                h = (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23];
            }
            else if (bytes.Length > 4 && bytes[0] == 0xFF && bytes[1] == 0xD8)
            {
                for (int i = 2; i + 9 < bytes.Length && bytes[i] == 0xFF;)
                {
                    byte marker = bytes[i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (bytes[i + 5] << 8) | bytes[i + 6];
                        w = (bytes[i + 7] << 8) | bytes[i + 8];
                        break;
                    }
                    i += 2 + ((bytes[i + 2] << 8) | bytes[i + 3]);
                }
            }
            return new Texture2D { width = w, height = h, data = bytes };
        }
    }

    public class Sprite : Object
    {
        [NonSerialized] internal Texture2D texture;
        [NonSerialized] internal Rect rect;
        [NonSerialized] internal Vector2 pivot;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture == null ? "" : texture.name };
        }
    }

    public class TextAsset : Object
    {
        internal TextAsset()
        {
        }

        public string text { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        public float maxDistance = 500f;
        public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Play and Stop only set the flag, so isPlaying stays true until Stop is called; in Unity
        /// a clip that does not loop stops playing, and isPlaying turns false, when it ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public enum AudioRolloffMode
    {
        Logarithmic,
        Linear,
        Custom
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
    }
}
