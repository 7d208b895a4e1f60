/*
 * Reports a launch off the ramp once per arming. LevelPlotter's all-stack-cars-plotted event arms
 * the trigger and enables the collider. The first collider to enter afterwards calls
 * PlayerLaunchedOffRamp and disables the collider.
 */
using Script.GamePlay.GameWorld;
using UnityEngine;

namespace Script.GamePlay.Ramp
{
    public class RampTrigger : MonoBehaviour
    {
        private BoxCollider2D _trigger;
        private bool _awaitingLaunch = false;

        private void Awake()
        {
            _trigger = GetComponent<BoxCollider2D>();
        }

        private void OnEnable()
        {
            LevelPlotter.OnAllStackCarsPlotted += reset;
        }

        private void OnDisable()
        {
            LevelPlotter.OnAllStackCarsPlotted -= reset;
        }

        private void reset()
        {
            _trigger.enabled = true;
            _awaitingLaunch = true;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // The flag limits each arming to a single launch report.
            if (_awaitingLaunch)
            {
                _awaitingLaunch = false;
                GameController.Instance.PlayerLaunchedOffRamp();
                Debug.Log("Hit Trigger");
                _trigger.enabled = false;
            }
        }
    }
}
