/*
 * Destroys its own game object lifetime seconds after Start runs.
 */
using UnityEngine;

namespace ValraTix
{
    public class ForceShieldDestroyBall : MonoBehaviour
    {
        public float lifetime = 5.0f;

        // Start is called before the first frame update
        void Start()
        {
            Destroy(this.gameObject, lifetime);
        }
    }

}
