// Stand-in for Unity's rendering types (Sprite, Texture, Texture2D, RenderTexture, Material,
// Renderer, SpriteRenderer, Camera, U2D SpriteAtlas) and Input, written for this project. Nothing
// is drawn: assets are named placeholders (Resources.Load gives them), renderers hold their
// sprite, colour, material and enabled state, and a camera converts between world and screen
// points from its transform, size or field of view and Screen.width/height. Input is a plain
// state the host sets; there is no device. Moving the pointer sends the collider under it
// OnMouseEnter and OnMouseExit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Sprite()
        {
        }
    }

    public class Texture : Object
    {
        protected Texture()
        {
        }
    }

    public sealed class Texture2D : Texture
    {
        private Texture2D()
        {
        }
    }

    public sealed class RenderTexture : Texture
    {
        private RenderTexture()
        {
        }
    }

    public sealed class Material : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();

        private Material()
        {
        }

        internal Material Copy()
        {
            var copy = new Material {name = name + " (Instance)"};
            foreach (var pair in _floats)
            {
                copy._floats[pair.Key] = pair.Value;
            }

            foreach (var pair in _vectors)
            {
                copy._vectors[pair.Key] = pair.Value;
            }

            return copy;
        }

        public void SetFloat(string name, float value) => _floats[name] = value;

        public float GetFloat(string name) => _floats.TryGetValue(name, out var value) ? value : 0f;

        public void SetVector(string name, Vector4 value) => _vectors[name] = value;

        public Vector4 GetVector(string name) => _vectors.TryGetValue(name, out var value) ? value : default;
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material m_Material;
        private bool _ownMaterial;

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        public Material sharedMaterial
        {
            get => m_Material;
            set
            {
                m_Material = value;
                _ownMaterial = false;
            }
        }

        /// <summary>The renderer's own copy of its shared material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!_ownMaterial && m_Material != null)
                {
                    m_Material = m_Material.Copy();
                    _ownMaterial = true;
                }

                return m_Material;
            }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        public Color color
        {
            get => m_Color;
            set => m_Color = value;
        }
    }

    public sealed class Camera : Behaviour
    {
        [SerializeField] private bool m_Orthographic;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private float m_FieldOfView = 60f;

        /// <summary>The first enabled camera tagged "MainCamera" on an active object, else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                var cameras = Engine.FindObjects(typeof(Camera), false).Cast<Camera>().Where(c => c.enabled).ToList();
                return cameras.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cameras.FirstOrDefault();
            }
        }

        public float orthographicSize
        {
            get => m_OrthographicSize;
            set => m_OrthographicSize = value;
        }

        /// <summary>Vertical field of view in degrees.</summary>
        public float fieldOfView
        {
            get => m_FieldOfView;
            set => m_FieldOfView = value;
        }

        private static float Aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;

        // Half the view's height at the given distance in front of the camera.
        private float HalfHeight(float distance) =>
            m_Orthographic ? m_OrthographicSize : distance * (float)Math.Tan(m_FieldOfView * Mathf.Deg2Rad / 2f);

        /// <summary>Pixels from the bottom left of the screen; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = HalfHeight(local.z);
            float x = (local.x / (halfHeight * Aspect) + 1f) / 2f * Screen.width;
            float y = (local.y / halfHeight + 1f) / 2f * Screen.height;
            return new Vector3(x, y, local.z);
        }

        /// <summary>The world point under a pixel, position.z in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = HalfHeight(position.z);
            float x = (position.x / Screen.width * 2f - 1f) * halfHeight * Aspect;
            float y = (position.y / Screen.height * 2f - 1f) * halfHeight;
            return transform.position + transform.rotation * new Vector3(x, y, position.z);
        }
    }

    public static class Input
    {
        private static readonly Dictionary<string, int> PressedFrame = new Dictionary<string, int>();
        private static readonly HashSet<string> Held = new HashSet<string>();

        static Input()
        {
            Engine.Resetting += () =>
            {
                PressedFrame.Clear();
                Held.Clear();
                mousePosition = Vector3.zero;
            };
        }

        private static Vector3 _mousePosition;
        private static Collider _hovered;

        /// <summary>Pixels from the bottom left of the screen; the host sets it. The collider under it, seen
        /// through the main camera, is sent OnMouseEnter, and the one it leaves OnMouseExit.</summary>
        public static Vector3 mousePosition
        {
            get => _mousePosition;
            set
            {
                _mousePosition = value;
                var camera = Camera.main;
                var under = camera == null ? null : Physics.Under(camera.ScreenToWorldPoint(new Vector3(value.x, value.y, 0f)), camera.ScreenToWorldPoint(new Vector3(value.x, value.y, 1f)));
                if (under != _hovered)
                {
                    if (_hovered)
                    {
                        _hovered.SendMessage("OnMouseExit");
                    }

                    _hovered = under;
                    under?.SendMessage("OnMouseEnter");
                }
            }
        }

        /// <summary>The host presses (true) or releases (false) a virtual button between frames.</summary>
        public static void SetButton(string buttonName, bool pressed)
        {
            if (pressed && Held.Add(buttonName))
            {
                PressedFrame[buttonName] = Time.frameCount + 1;
            }
            else if (!pressed)
            {
                Held.Remove(buttonName);
            }
        }

        /// <summary>True during the frame that follows the press.</summary>
        public static bool GetButtonDown(string buttonName) =>
            PressedFrame.TryGetValue(buttonName, out var frame) && frame == Time.frameCount;
    }
}

namespace UnityEngine.U2D
{
    public sealed class SpriteAtlas : Object
    {
        [SerializeField] private Sprite[] m_PackedSprites = Array.Empty<Sprite>();

        private SpriteAtlas()
        {
        }

        /// <summary>The host fills the atlas with the sprites Unity would pack into it at build time.</summary>
        public void SetSprites(params Sprite[] sprites) => m_PackedSprites = sprites.ToArray();

        public Sprite GetSprite(string name) => m_PackedSprites.FirstOrDefault(s => s != null && s.name == name);
    }
}
