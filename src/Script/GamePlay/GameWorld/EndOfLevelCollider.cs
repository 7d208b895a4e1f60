/*
 * Raises the static OnPlayerImpact event on any 2D collision with this object, without checking
 * what hit it.
 */
using UnityEngine;

namespace Script.GamePlay.GameWorld
{
    public class EndOfLevelCollider : MonoBehaviour
    {
        public delegate void PlayerImpact();
        public static event PlayerImpact OnPlayerImpact;
        
        // ------------------------------ METHODS ---------------------------
        
        private void OnCollisionEnter2D(Collision2D other)
        {
            // The null check lets the collision pass silently when nothing has subscribed.
            OnPlayerImpact?.Invoke();
        }
    }
}
