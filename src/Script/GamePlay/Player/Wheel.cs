/*
 * Sets the physics material on a wheel's collider and runs the one-time wheel fire. Start applies
 * the default material. Breaking the wheel joint switches it to the bouncing material. SetOnFire,
 * which PFX triggers call, attaches a wheel fire effect, shows bonus text and notifies the
 * challenge system.
 */
using Script.Base;
using Script.GamePlay.PFX;
using UnityEngine;

namespace Script.GamePlay.Player
{
    public class Wheel : MonoBehaviour
    {
        [HideInInspector] public bool IsOnFire;

        public PhysicsMaterial2D DefaultMaterial, BouncingMaterial, SlippyMaterial;

        /// <summary>
        /// Cached in Start; the material methods need Start to have run first.
        /// </summary>
        private CircleCollider2D _collider;

        void Start()
        {
            _collider = GetComponent<CircleCollider2D>();
            _collider.sharedMaterial = DefaultMaterial;
        }

        void OnJointBreak2D(Joint2D brokenJoint)
        {
            _collider.sharedMaterial = BouncingMaterial;
        }

        public void SlippyWheels()
        {
            _collider.sharedMaterial = SlippyMaterial;
            Debug.Log("Slippy Wheels Active!");
        }
        
        public void DefaultWheels()
        {
            _collider.sharedMaterial = DefaultMaterial;
            Debug.Log("DefaultWheels Active!");
        }

        public void SetOnFire()
        {
            // This class never clears IsOnFire, so the fire, bonus text and challenge notification
            // happen at most once per wheel.
            if (IsOnFire)
                return;

            IsOnFire = true;

            var gameController = GameController.Instance;
            // Passing the wheel's transform as parent makes the pooled fire effect move with the
            // wheel.
            gameController.PFXHandler.RequestWheelFire(transform.position, transform);

            //// Bonuses
            gameController.BonusTextPlotter.RequestBonusText("Tyre on Fire Destruction Bonus");
            ChallengeHandler.Instance.WheelOnFire();
        }
    }
}
