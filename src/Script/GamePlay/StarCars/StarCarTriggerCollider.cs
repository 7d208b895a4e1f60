/*
 * Star-car version of the trigger: it only resolves StarCar owners. A collider with no StarCar
 * above it adds a null entry, which does not match any woken sender.
 */
using UnityEngine;

namespace Script.GamePlay.StarCars
{
    public class StarCarTriggerCollider : MonoBehaviour
    {
        private Collider2D _collider;
        private StarCar _owner;

        private void Awake()
        {
            _owner = GetComponentInParent<StarCar>();
            _collider = GetComponent<Collider2D>();
        }

        public void DisableCollider()
        {
            _collider.enabled = false;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            _owner.AddToTriggerList(other.GetComponentInParent<StarCar>());
        }
    }
}
