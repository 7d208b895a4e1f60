/*
 * Re-raises each 2D collision on this object through a static event, passing the contact's
 * relative speed as the force value.
 */
using UnityEngine;

namespace Script.GamePlay.Player
{
    public class ChassisCollider : MonoBehaviour
    {
        public delegate void ChassisCollision(Collision2D collision, float force);
        /// <summary>
        /// Because the event is static, one subscription receives collisions from every
        /// ChassisCollider instance.
        /// </summary>
        public static event ChassisCollision OnChassisCollision;


        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (OnChassisCollision != null)
            {
                OnChassisCollision.Invoke(collision, collision.relativeVelocity.magnitude);
            }
        }
    }
}
