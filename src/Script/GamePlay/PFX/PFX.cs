/*
 * A pooled particle effect that a PFXHandler lends out and takes back. Init places and plays it.
 * Dispose, or Unity's particle-stopped callback, deactivates it and reports its type and id to
 * Owner, which marks the pool slot free again. While active, its trigger sets touching wheels on
 * fire and can raise a static bonus event.
 */
using System;
using Script.GamePlay.Player;
using UnityEngine;

namespace Script.GamePlay.PFX
{
    public class PFX : MonoBehaviour
    {
        public enum Type
        {
            VehicleToVehicleCollisionDust,
            Glass,
            Sparks,
            Explosion,
            Fire,
            WheelFire
        }

        /// <summary>
        /// Pool slot index given by PFXHandler; it is passed back through Owner.OnParticlesStopped
        /// to free that slot.
        /// </summary>
        [HideInInspector]
        public int id;
        public Type PFXType;
        [HideInInspector]
        public PFXHandler Owner;

        public delegate void BonusEarned(string bonusName, int amount);
        /// <summary>
        /// Static, so one subscription receives bonuses from every PFX instance.
        /// </summary>
        public static event BonusEarned OnBonusEarned;


        /// <summary>
        /// Limits the Metal bonus to one per activation; Init clears it.
        /// </summary>
        private bool _firedOffBonusEvent;
        private ParticleSystem[] _particleSystem;

        public void Init(Vector2 pos)
        {
            // Child systems are looked up on the first Init only and reused by every later
            // activation.
            if (_particleSystem == null)
            {
                _particleSystem = GetComponentsInChildren<ParticleSystem>();
            }

            transform.position = pos;
            gameObject.SetActive(true);

            _firedOffBonusEvent = false;

            foreach (var particle in _particleSystem)
            {
                particle.Play();
            }
        }

        public void Dispose()
        {
            // A null cache means Init never ran, so there is nothing to stop or report.
            if (_particleSystem == null)
                return;

            // The inactive check keeps an idle effect from being reported twice and so freeing its
            // slot twice.
            if (!gameObject.activeSelf)
                return;

            gameObject.SetActive(false);

            foreach (var particle in _particleSystem)
            {
                particle.Stop();
            }

            // Pulls the effect out from under whatever transform a Request call attached it to,
            // placing it directly under the root of its current hierarchy.
            if (transform.parent != transform.root)
            {
                transform.SetParent(transform.root);
            }

            Owner.OnParticlesStopped(PFXType, id);
        }

        // Called via the 'Send Message' event
        void OnParticleSystemStopped()
        {
            // Dispose may already have deactivated and reported this effect; the check avoids a
            // second report.
            if (!gameObject.activeSelf)
                return;

            gameObject.SetActive(false);
            Owner.OnParticlesStopped(PFXType, id);
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            Wheel wheel = other.GetComponent<Wheel>();

            if (wheel != null)
            {
                // Wheel.SetOnFire ignores repeat calls, so touching the same wheel again does
                // nothing more.
                wheel.SetOnFire();
            }
            else
            {
                if (_firedOffBonusEvent)
                    return;

                // Check for metal item
                if (other.CompareTag("Metal"))
                {
                    _firedOffBonusEvent = true;

                    if (OnBonusEarned != null)
                        OnBonusEarned("Tyre on Fire Destruction Bonus", 1);
                }
            }
        }
    }
}
