/*
 * Reports the player reaching and then leaving the ramp to GameController. The collider is enabled
 * when GameController signals that driving has started. Any entering collider reports
 * PlayerOnRamp, and an exit reports PlayerMidRamp and disables the collider until driving starts
 * again.
 */
using UnityEngine;

namespace Script.GamePlay.Ramp
{
    public class RampOnTrigger : MonoBehaviour
    {
        private BoxCollider2D _trigger;

        private void Awake()
        {
            _trigger = GetComponent<BoxCollider2D>();
        }

        private void Start()
        {
            GameController.Instance.OnPlayerStartDriving += OnPlayerStartDriving;
        }

        private void OnPlayerStartDriving()
        {
            _trigger.enabled = true;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            GameController.Instance.PlayerOnRamp();
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            GameController.Instance.PlayerMidRamp();
            _trigger.enabled = false;
        }
    }
}
