/*
 * Fakes forward motion by sliding GroundHolder left at the player's speed. While scrolling, the
 * other rigidbodies under the holder are taken out of the physics simulation so they ride along
 * with it. Player events switch scrolling on (accelerating) and off (on the ramp). Simulate must
 * be called from outside once per physics step.
 */
using System.Collections.Generic;
using DG.Tweening;
using Script.Base;
using Script.GamePlay.Player;
using UnityEngine;

namespace Script.GamePlay.GameWorld
{
    public class Scroller : MonoBehaviour
    {
        // ------------------------------ FIELDS ----------------------------------
        public Transform GroundHolder;
        public Transform CrashZone;
        
        private Player.Player _player;
        private IList<Rigidbody2D> _childrenRigidbodies;
        private Rigidbody2D _groundRigidbody;

        private Vector2 _defaultPosition;

        private bool _shouldScroll;

        // ------------------------------ BUILT INS ----------------------------------
        
        private void Start()
        {
            _player = Context.Instance.Get<Player.Player>();
            _defaultPosition = GroundHolder.position;
            _groundRigidbody = GroundHolder.GetComponent<Rigidbody2D>();
        }

        private void OnEnable()
        {
            Player.Player.OnPlayerAccelerating += enableScrolling;
            Player.Player.OnPlayerOnRamp += disableScrolling;
        }

        private void OnDisable()
        {
            Player.Player.OnPlayerAccelerating -= enableScrolling;
            Player.Player.OnPlayerOnRamp -= disableScrolling;
        }

        // ------------------------------ METHODS ---------------------------

        public void ResetLevel()
        {
            _shouldScroll = false;
            // Scrolling stops at once, but the holder snaps back to its start position 0.3 s
            // later.
            DOVirtual.DelayedCall(0.3f, resetScrollerPosition);
        }

        private void resetScrollerPosition()
        {
            GroundHolder.position = _defaultPosition;
        }

        private void enableScrolling()
        {
            // Repeated accelerate events are ignored so the child list is not collected again
            // mid-scroll.
            if (_shouldScroll) { return;}
            // The children are collected each time scrolling starts, so vehicles spawned since the
            // last run are included.
            _childrenRigidbodies = GroundHolder.gameObject.GetComponentsInChildren<Rigidbody2D>();
            _shouldScroll = true;
            foreach (var childrenRigidbody in _childrenRigidbodies)
            {
                if (childrenRigidbody != _groundRigidbody)
                {
                    childrenRigidbody.simulated = false;    
                }
            }
        }

        private void disableScrolling()
        {
            _shouldScroll = false;
            // This re-enables the bodies from the list built by the latest enableScrolling call.
            foreach (var childrenRigidbody in _childrenRigidbodies)
            {
                if (childrenRigidbody != _groundRigidbody)
                {
                    childrenRigidbody.simulated = true;    
                }
            }
        }
        
        public void Simulate()
        {
            if (!_shouldScroll) { return; }
            var playerSpeed = _player.RigidBodySpeed;
            var stageMovementPosition = GroundHolder.position;
            // The 60 factor treats speed as distance per sixtieth of a second. For example, speed
            // 0.5 with fixedDeltaTime 0.02 gives 0.5 × 0.02 × 60 = 0.6 units per step.
            stageMovementPosition.x -= playerSpeed * Time.fixedDeltaTime * 60f;
            _groundRigidbody.MovePosition(stageMovementPosition);
        }
    }
}
