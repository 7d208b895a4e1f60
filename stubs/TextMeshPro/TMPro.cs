// Stand-in for TextMesh Pro's TMPro namespace (TMP_Text, TextMeshProUGUI, TMP_InputField), written
// for this project: a text component holds its text, color and font size; an input field holds its
// text and shows it on its text component. No glyphs or meshes are made.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = "";
        [SerializeField] private float m_fontSize = 36f;
        [SerializeField] private bool m_enableAutoSizing;

        public string text
        {
            get => m_text;
            set => m_text = value ?? "";
        }

        public float alpha
        {
            get => color.a;
            set
            {
                var c = color;
                c.a = value;
                color = c;
            }
        }

        public float fontSize
        {
            get => m_fontSize;
            set => m_fontSize = value;
        }

        public bool enableAutoSizing
        {
            get => m_enableAutoSizing;
            set => m_enableAutoSizing = value;
        }

        // The mesh is regenerated from text and size here in TMP; there is no mesh, so nothing to redo.
        public void ForceMeshUpdate()
        {
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private TMP_Text m_TextComponent;

        public string text
        {
            get => m_Text;
            set
            {
                m_Text = value ?? "";
                if (m_TextComponent != null)
                {
                    m_TextComponent.text = m_Text;
                }
            }
        }

        // The text component inside the field that shows the text.
        public TMP_Text textComponent
        {
            get => m_TextComponent;
            set => m_TextComponent = value;
        }
    }
}
