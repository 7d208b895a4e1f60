/*
 * Drives a shield material's hit effect. Each collision writes the contact point in the shield's
 * local space and sets a timer to 500. Update then counts that timer down each frame, stops it at
 * zero, and passes every new value to the shader.
 */
using UnityEngine;

namespace ValraTix
{
    public class ForceShieldImpactDetection : MonoBehaviour
    {
        float hitTime = 0.0f;
        Material mat;

        // Start is called before the first frame update
        void Start()
        {
            mat = this.GetComponent<Renderer>().material;
        }

        //Loop that decrements the material timer accordingly
        void Update()
        {
            if (hitTime > 0)
            {
                // Time.deltaTime is in seconds, so multiplying by 1000 counts down in
                // milliseconds, and a hit starting at 500 fades in about half a second.
                hitTime -= Time.deltaTime * 1000;
                if (hitTime < 0)
                {
                    hitTime = 0;
                }
                mat.SetFloat("_HitTime", hitTime);
            }
        }

        //You can use collision contact to fling the timer forward and linking it correctly to the effect
        void OnCollisionEnter(Collision collision)
        {
            // Loop through each contact point to get the hit position
            foreach (var contact in collision.contacts)
            {
                // When there are several contacts, each one overwrites the last, so only the final
                // contact's position stays on the material.
                mat.SetVector("_HitPosition", (Vector4)transform.InverseTransformPoint(contact.point));
                hitTime = 500;
                mat.SetFloat("_HitTime", hitTime);
            }
        }
    }
}
