/*
 * Asks the game controller's particle handler for ramp fireworks whenever a 2D collider enters
 * this trigger.
 */
using UnityEngine;
namespace Script.GamePlay.GameWorld
{
    public class RampFireworkTrigger : MonoBehaviour
    {
        private BoxCollider2D _trigger;

        // ------------------------------ BUILT-INS ----------------------------------
        private void Awake()
        {
            _trigger = GetComponent<BoxCollider2D>();
        }
        
        private void OnTriggerEnter2D(Collider2D other)
        {
            // There is no filter on the entering collider, so each entry sends another request.
            GameController.Instance.PFXHandler.RequestRampFireWorks();
        }
    }
}
