/*
 * Drives a detachable car door. Its first damage swaps in a damaged sprite and plays glass sound
 * and particles at the glass position. Detaching disables its joint, hides the glass and spins the
 * door away with a torque impulse. Hard hits against metal spawn sparks. The spin strength and
 * direction are randomized once per door in Awake.
 */
using UnityEngine;

namespace Script.GamePlay.Player
{
    public class Door : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer _glassSpriteRenderer;

        private SpriteRenderer _doorSpriteRenderer;
        [HideInInspector] public Sprite DoorSprite;
        [HideInInspector] public Sprite DoorDamagedSprite;

        private bool _isDamaged;

        private Joint2D _joint;
        private Rigidbody2D _body;
        private float _spinForce;

        private void Awake()
        {
            _doorSpriteRenderer = GetComponent<SpriteRenderer>();
            _joint = GetComponent<Joint2D>();
            _body = GetComponent<Rigidbody2D>();
            // The integer overload of Random.Range excludes its maximum, so this gives 10 to 29.
            // The sign is then flipped half the time, so the torque falls in ±10..29.
            _spinForce = UnityEngine.Random.Range(10, 30);
            if (UnityEngine.Random.value < 0.5f) _spinForce *= -1;
        }

        public void ChangeToDamaged()
        {
            // This guard turns repeat calls into no-ops, so the sprite swap and glass effects
            // happen only once per door.
            if (_isDamaged == false)
            {
                _isDamaged = true;
                _doorSpriteRenderer.sprite = DoorDamagedSprite;
                Vector3 pos = _glassSpriteRenderer.transform.position;
                GameController.Instance.SFXHandler.RequestGlass(pos);
                GameController.Instance.PFXHandler.RequestGlass(pos);
            }
        }

        public void BreakJoint()
        {
            _joint.enabled = false;
            // Disabling the joint does not raise Unity's break callback, so it is called directly
            // to run the same hide-and-spin logic as a physics break.
            OnJointBreak2D(_joint);
        }

        private void OnJointBreak2D(Joint2D brokenJoint)
        {
            _glassSpriteRenderer.enabled = false;
            _body.AddTorque(_spinForce, ForceMode2D.Impulse);
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            // Sparks need both a relative speed above 5 and a collider tagged Metal. They spawn at
            // the first contact point.
            if(collision.relativeVelocity.magnitude > 5f)
            {
                var pfx = GameController.Instance.PFXHandler;
                if (collision.collider.gameObject.tag == "Metal")
                {
                    pfx.RequestSparks(collision.contacts[0].point);
                }
            }
        }
    }
}
