// Stand-in for Unity's UI renderer, written for this project (no Unity API of this name): what the
// host's `screen` command prints. For each enabled root canvas on an active object (a canvas group's
// alpha above 0), its name, then in hierarchy order its visible texts and images (sprite names).
// A subtree under a canvas group with alpha 0 or a disabled nested canvas is not drawn, nor is a
// graphic whose color alpha is 0.
using System.Linq;
using System.Text;
using TMPro;

namespace UnityEngine.UI
{
    public static class ScreenDump
    {
        public static string Render()
        {
            var output = new StringBuilder();
            foreach (var canvas in Object.FindObjectsOfType<Canvas>())
            {
                bool nested = canvas.transform.parent != null && canvas.transform.parent.GetComponentInParent<Canvas>() != null;
                if (nested || !canvas.enabled)
                {
                    continue;
                }

                var lines = new StringBuilder();
                if (Draw(canvas.gameObject, lines))
                {
                    output.Append("# ").AppendLine(canvas.name).Append(lines);
                }
            }

            return output.ToString();
        }

        // Appends the subtree's visible graphics; false when a canvas group hides the object itself.
        private static bool Draw(GameObject go, StringBuilder lines)
        {
            if (!go.activeInHierarchy || go.GetComponents<CanvasGroup>().Any(g => g.enabled && g.alpha <= 0f) ||
                go.GetComponents<Canvas>().Any(c => !c.enabled))
            {
                return false;
            }

            foreach (var graphic in go.GetComponents<Graphic>())
            {
                if (!graphic.enabled || graphic.color.a <= 0f)
                {
                    continue;
                }

                switch (graphic)
                {
                    case TMP_Text text when text.text.Length > 0:
                        lines.AppendLine("  \"" + text.text.Replace("\n", "\\n") + "\"");
                        break;
                    case Image image when image.sprite != null:
                        lines.AppendLine("  [image: " + image.sprite.name + "]");
                        break;
                    case RawImage raw when raw.texture != null:
                        lines.AppendLine("  [image: " + raw.texture.name + "]");
                        break;
                }
            }

            foreach (Transform child in go.transform)
            {
                Draw(child.gameObject, lines);
            }

            return true;
        }
    }
}
