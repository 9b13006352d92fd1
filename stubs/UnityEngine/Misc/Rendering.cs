// Stand-in for Unity's rendering objects: cameras, lights, renderers, materials, textures and sprites
// hold their values; nothing is drawn.
using System;

namespace UnityEngine
{
    public enum LightShadows
    {
        None,
        Hard
    }

    /// <summary>
    /// A perspective camera on the whole screen, used only to place points on the screen.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>
        /// Pixels from the screen's bottom left corner, and in z the distance in front of the camera
        /// (negative behind it).
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float focal = Screen.height * 0.5f / (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float depth = Mathf.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
            return new Vector3(Screen.width * 0.5f + local.x * focal / depth, Screen.height * 0.5f + local.y * focal / depth, local.z);
        }
    }

    public sealed class Light : Behaviour
    {
        public LightShadows shadows;
    }

    public class Renderer : Component
    {
        [SerializeField] private Material m_Material;
        [NonSerialized] private Material ownMaterial;

        /// <summary>
        /// As in Unity, the first use gives this renderer its own copy of its material (a default
        /// one when it has none), so changing it touches no other renderer.
        /// </summary>
        public Material material
        {
            get
            {
                if (ownMaterial == null || m_Material != ownMaterial)
                {
                    ownMaterial = m_Material == null ? new Material("Default-Material") : new Material(m_Material);
                    m_Material = ownMaterial;
                }
                return ownMaterial;
            }
            set
            {
                m_Material = value;
                ownMaterial = null;
            }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class Material : Object
    {
        internal Material(string name)
        {
            this.name = name;
        }

        public Material(Material source)
        {
            name = source.name + " (Instance)";
            color = source.color;
            mainTexture = source.mainTexture;
        }

        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    /// <summary>
    /// Nothing is drawn, so a sprite is only its name.
    /// </summary>
    public sealed class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture.name };
        }
    }

    public sealed class Animator : Behaviour
    {
        [NonSerialized] public float speed = 1f;
        /// <summary>
        /// The state last played: there are no clips to run, so it is only recorded.
        /// </summary>
        public string playedState { get; private set; }

        public void Play(string stateName)
        {
            playedState = stateName;
        }
    }
}
