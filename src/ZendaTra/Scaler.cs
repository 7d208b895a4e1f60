/*
 * Shrinks a UI element each frame, and in the editor, so it fits within a fraction of its parent's
 * size. It never enlarges it.
 */
using UnityEngine;

namespace ZendaTra
{
    [ExecuteInEditMode]
    public class Scaler : MonoBehaviour
    {
        public float maxWidth = 1f;
        public float maxHeight = 1f;

        void Update()
        {
            RectTransform r = GetComponent<RectTransform>();
            RectTransform p = transform.parent != null ? transform.parent.GetComponent<RectTransform>() : null;

            float width = 1f;
            float rWidth = r.rect.width;
            float pWidth = p != null ? p.rect.width : 0f;
            
            if (rWidth > 0f)
            {
                // Example: parent width 300, maxWidth 0.5, own width 600 gives 150/600 = 0.25. A
                // missing parent counts as 0 wide.
                width = Mathf.Min(1f, pWidth * maxWidth / rWidth);
            }

            float height = 1f;
            float rHeight = r.rect.height;
            float pHeight = p != null ? p.rect.height : 0f;

            if (rHeight > 0f)
            {
                height = Mathf.Min(1f, pHeight * maxHeight / rHeight);
            }

            // The smaller factor wins, keeping proportions.
            float scale = Mathf.Min(width, height);
            transform.localScale = new Vector3(scale, scale, 1f);
        }
    }
}
