/*
 * Turns a shader highlight on while the mouse hovers over this object. Start caches the renderer's
 * material, and mouse enter and exit set its _Highlighted float to 1 or 0.
 */
using UnityEngine;

namespace TormeNia
{
    public class highlightAnimated : MonoBehaviour
    {
        Material mat;
        // Start is called before the first frame update
        void Start()
        {
            // Reading .material gives this renderer its own material instance, so the highlight
            // changes only this object.
            mat = this.GetComponent<Renderer>().material;

        }


        private void OnMouseEnter()
        {
            switchhighlighted(true);
        }

        private void OnMouseExit()
        {
            switchhighlighted(false);
        }

        void switchhighlighted(bool highlighted)
        {
            if (highlighted)
            {
                mat.SetFloat("_Highlighted", 1.0f);
            }
            else
            {
                mat.SetFloat("_Highlighted", 0.0f);
            }
        }
    }
}
