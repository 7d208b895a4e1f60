// Stand-in for Unity's UnityEngine.UI Graphic, MaskableGraphic, VertexHelper, Image and RawImage,
// written for this project: they hold what they would draw (color, sprite, fill, texture); no mesh
// is built, the text renderer (ScreenDump) reads their state.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        // No vertices are ever added: meshes are not built.
        public void Clear()
        {
        }
    }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color
        {
            get => m_Color;
            set
            {
                if (m_Color == value)
                {
                    return;
                }

                m_Color = value;
                SetVerticesDirty();
            }
        }

        // Unity queues a mesh or material rebuild here; nothing is drawn, so nothing is queued.
        public virtual void SetMaterialDirty()
        {
        }

        public virtual void SetVerticesDirty()
        {
        }

        protected virtual void OnPopulateMesh(VertexHelper vh) => vh.Clear();
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get => m_Sprite;
            set
            {
                if (m_Sprite == value)
                {
                    return;
                }

                m_Sprite = value;
                SetVerticesDirty();
            }
        }

        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }

        // Sprites carry no pixel size here (art is a blank placeholder), so the rect keeps its size.
        public void SetNativeSize()
        {
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;

        public Texture texture
        {
            get => m_Texture;
            set => m_Texture = value;
        }
    }
}
