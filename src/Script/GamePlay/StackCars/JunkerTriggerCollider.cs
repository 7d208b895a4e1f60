/*
 * Child trigger that reports every Junker entering it to the owning Junker's neighbour list. It
 * lets the owner switch the trigger off once it wakes, so the list stops growing.
 */
using UnityEngine;

namespace Script.GamePlay.StackCars
{
    public class JunkerTriggerCollider : MonoBehaviour
    {
        private Collider2D _collider;
        private Junker _owner;

        private void Awake()
        {
            _owner = GetComponentInParent<Junker>();
            _collider = GetComponent<Collider2D>();
        }

        public void DisableCollider()
        {
            _collider.enabled = false;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            _owner.AddToTriggerList(other.GetComponentInParent<Junker>());
        }
    }
}
