/*
 * Builds fixed-size pools of each PFX type from template objects, and plays the ramp and trackside
 * fireworks with their sounds. Each pool pairs an array of PFX instances with an int array. An
 * entry equal to its own index means free, and -1 means in use. A get method claims the first free
 * slot. The Request method then positions and plays that slot, and the PFX calls
 * OnParticlesStopped when done to free the slot again. HouseKeeping force-disposes every pooled
 * effect and resets firework state.
 */
using System.Collections;
using UnityEngine;

namespace Script.GamePlay.PFX
{
    public class PFXHandler : MonoBehaviour
    {
        public ParticleSystem RampFireworks;
        public AudioSource RampFireWorksSFX;
        public GameObject RampFireWorksPopSFXHolder;
        /// <summary>
        /// AudioSources found on RampFireWorksPopSFXHolder, played one after another by the ramp
        /// coroutine.
        /// </summary>
        private AudioSource[] _rampFireWorksPopSFX;
        /// <summary>
        /// Index of the next pop sound to play; shared state between RequestRampFireWorks and its
        /// coroutine.
        /// </summary>
        private int _rampFireWorksPopSFXOffset;

        public ParticleSystem[] TrackFireworks;
        public AudioSource[] TrackFireworksSFX;
        public GameObject[] TrackFireworksPopSFXHolders;
        /// <summary>
        /// Last value passed to RequestTracksideFirework; -1 after Awake or HouseKeeping.
        /// </summary>
        private int _trackFireworksOffset;

        public PFX VehicleToVehicleCollisionDust;
        private PFX[] _vehicleToVehicleCollisionDust_Pool;
        /// <summary>
        /// Slot state per pool index: the index itself when free, -1 while lent out. The other
        /// _Offset arrays follow the same scheme.
        /// </summary>
        private int[] _vehicleToVehicleCollisionDust_Offset;

        public PFX Glass;
        private PFX[] _glass_Pool;
        private int[] _glass_Offset;

        public PFX Sparks;
        private PFX[] _sparks_Pool;
        private int[] _sparks_Offset;

        public PFX Explosion;
        private PFX[] _explosion_Pool;
        private int[] _explosion_Offset;

        public PFX Fire;
        private PFX[] _fire_Pool;
        private int[] _fire_Offset;

        public PFX WheelFire;
        private PFX[] _wheelFire_Pool;
        private int[] _wheelFire_Offset;

        void Awake()
        {
            GameObject holder;
            GameObject instance;
            PFX pfx;
            int iterator = -1;
            int length;

            _rampFireWorksPopSFX = RampFireWorksPopSFXHolder.GetComponents<AudioSource>();

            // Pool sizes: 12 dust, 16 each of glass, sparks, explosion and fire (length stays 16
            // across those loops), and 20 wheel fires. A request beyond a pool's size finds no
            // free slot and plays nothing.
            length = 12;
            _vehicleToVehicleCollisionDust_Pool = new PFX[length];
            _vehicleToVehicleCollisionDust_Offset = new int[length];
            holder = VehicleToVehicleCollisionDust.gameObject;

            while ((++iterator) != length)
            {
                // Starting each entry at its own index marks every slot free.
                _vehicleToVehicleCollisionDust_Offset[iterator] = iterator;

                instance = Instantiate(holder);
                instance.SetActive(false);
                instance.hideFlags = HideFlags.HideInHierarchy;

                pfx = instance.GetComponent<PFX>();
                // The id ties the instance to its slot, so OnParticlesStopped can free the right
                // entry.
                pfx.id = iterator;
                pfx.Owner = this;

                _vehicleToVehicleCollisionDust_Pool[iterator] = pfx;
            }
            // The template is destroyed once copied, so only the pooled instances exist at
            // runtime.
            Destroy(VehicleToVehicleCollisionDust.gameObject);

            iterator = -1;

            length = 16;
            _glass_Pool = new PFX[length];
            _glass_Offset = new int[length];
            holder = Glass.gameObject;

            while ((++iterator) != length)
            {
                _glass_Offset[iterator] = iterator;

                instance = Instantiate(holder);
                instance.SetActive(false);
                instance.hideFlags = HideFlags.HideInHierarchy;

                pfx = instance.GetComponent<PFX>();
                pfx.id = iterator;
                pfx.Owner = this;

                _glass_Pool[iterator] = pfx;
            }
            Destroy(Glass.gameObject);

            iterator = -1;
            _sparks_Pool = new PFX[length];
            _sparks_Offset = new int[length];
            holder = Sparks.gameObject;

            while ((++iterator) != length)
            {
                _sparks_Offset[iterator] = iterator;

                instance = Instantiate(holder);
                instance.SetActive(false);
                instance.hideFlags = HideFlags.HideInHierarchy;

                pfx = instance.GetComponent<PFX>();
                pfx.id = iterator;
                pfx.Owner = this;

                _sparks_Pool[iterator] = pfx;
            }
            Destroy(Sparks.gameObject);

            iterator = -1;
            _explosion_Pool = new PFX[length];
            _explosion_Offset = new int[length];
            holder = Explosion.gameObject;

            while ((++iterator) != length)
            {
                _explosion_Offset[iterator] = iterator;

                instance = Instantiate(holder);
                instance.SetActive(false);
                instance.hideFlags = HideFlags.HideInHierarchy;

                pfx = instance.GetComponent<PFX>();
                pfx.id = iterator;
                pfx.Owner = this;

                _explosion_Pool[iterator] = pfx;
            }
            Destroy(Explosion.gameObject);

            iterator = -1;
            _fire_Pool = new PFX[length];
            _fire_Offset = new int[length];
            holder = Fire.gameObject;

            while ((++iterator) != length)
            {
                _fire_Offset[iterator] = iterator;

                instance = Instantiate(holder);
                instance.SetActive(false);

                pfx = instance.GetComponent<PFX>();
                pfx.id = iterator;
                pfx.Owner = this;

                _fire_Pool[iterator] = pfx;
            }
            Destroy(Fire.gameObject);

            iterator = -1;
            length = 20;
            _wheelFire_Pool = new PFX[length];
            _wheelFire_Offset = new int[length];
            holder = WheelFire.gameObject;

            while ((++iterator) != length)
            {
                _wheelFire_Offset[iterator] = iterator;

                instance = Instantiate(holder);
                instance.SetActive(false);
                instance.hideFlags = HideFlags.HideInHierarchy;

                pfx = instance.GetComponent<PFX>();
                pfx.id = iterator;
                pfx.Owner = this;

                _wheelFire_Pool[iterator] = pfx;
            }
            Destroy(WheelFire.gameObject);

            _trackFireworksOffset = -1;
        }

        /// <summary>
        /// Dispose skips inactive effects and hands active ones back through OnParticlesStopped, so
        /// after this every slot is free.
        /// </summary>
        public void HouseKeeping()
        {
            foreach (var pfx in _vehicleToVehicleCollisionDust_Pool)
            {
                pfx.Dispose();
            }

            foreach (var pfx in _glass_Pool)
            {
                pfx.Dispose();
            }

            foreach (var pfx in _sparks_Pool)
            {
                pfx.Dispose();
            }

            foreach (var pfx in _explosion_Pool)
            {
                pfx.Dispose();
            }

            foreach (var pfx in _fire_Pool)
            {
                pfx.Dispose();
            }

            foreach (var pfx in _wheelFire_Pool)
            {
                pfx.Dispose();
            }

            // With -1 stored, the next RequestTracksideFirework with 0 is not treated as a repeat.
            _trackFireworksOffset = -1;

            foreach (var popSFXHolder in TrackFireworksPopSFXHolders)
            {
                popSFXHolder.SetActive(false);
            }
        }

        public void RequestRampFireWorks()
        {
            RampFireworks.Play(true);
            RampFireWorksSFX.Play();

            // Restarting at 0 lets the coroutine play the pop sounds from the first one again.
            _rampFireWorksPopSFXOffset = 0;
            StartCoroutine(waitingToPlayPopSFX());
        }

        private IEnumerator waitingToPlayPopSFX()
        {
            // Each pop sound plays once, in component order, 0.8 s after launch and then 0.3–0.5 s
            // apart at random.
            yield return new WaitForSeconds(0.8f);

            while (_rampFireWorksPopSFXOffset != _rampFireWorksPopSFX.Length)
            {
                _rampFireWorksPopSFX[_rampFireWorksPopSFXOffset].Play();
                _rampFireWorksPopSFXOffset++;
                float timeDelay = Random.Range(0.3f, 0.5f);

                yield return new WaitForSeconds(timeDelay);
            }
        }

        /// <summary>
        /// Plays trackside firework N once each time the value changes to N, for N from 0 to 3.
        /// Example: calls with 1, 1, 2, 7, 2 play firework 1, then 2, nothing for 7, then 2 again.
        /// Each play also turns on that index's pop sound holder.
        /// </summary>
        public void RequestTracksideFirework(int distanceForFireworks)
        {
            if (distanceForFireworks == _trackFireworksOffset)
                return;

            // The value is stored before the range checks, so an out-of-range value still counts
            // as the last one seen.
            _trackFireworksOffset = distanceForFireworks;

            if (_trackFireworksOffset >= 4)
                return;

            if (_trackFireworksOffset < 0)
                return;

            // TrackFireworks, TrackFireworksSFX and TrackFireworksPopSFXHolders each need at least
            // four entries.
            TrackFireworks[_trackFireworksOffset].Play();
            TrackFireworksSFX[_trackFireworksOffset].Play();
            TrackFireworksPopSFXHolders[_trackFireworksOffset].SetActive(true);
        }

        /// <summary>
        /// When all 12 dust effects are in use, the request is silently dropped; the other Request
        /// methods drop requests the same way on a full pool.
        /// </summary>
        public void RequestVehicleToVehicleCollisionDust(Vector2 pos)
        {
            PFX pfx = getVehicleToVehicleCollisionDust();

            if (pfx != null)
            {
                pfx.Init(pos);
            }
        }

        public void RequestGlass(Vector2 pos)
        {
            PFX pfx = getGlass();
            if (pfx != null)
            {
                pfx.Init(pos);
            }
        }

        public void RequestSparks(Vector2 pos)
        {
            PFX pfx = getSparks();

            if (pfx != null)
            {
                pfx.Init(pos);
            }
        }

        public void RequestExplosion(Vector2 pos)
        {
            PFX pfx = getExplosion();
            if (pfx != null)
            {
                pfx.Init(pos);
            }
        }

        /// <summary>
        /// Uses the same explosion pool as RequestExplosion, so both draw on the same 16 slots.
        /// </summary>
        public void RequestPlayerExplosion(Vector2 pos)
        {
            PFX pfx = getExplosion();
            if (pfx != null)
            {
                pfx.Init(pos);
            }
        }

        public void RequestPlayerFire(Vector2 pos, Transform parent)
        {
            PFX pfx = getFire();

            if (pfx != null)
            {
                // Init then places the effect at pos in world space. Setting localPosition to zero
                // afterwards snaps it onto the parent's origin, so it follows the parent. The fire
                // sound is requested only when a pooled effect was available.
                pfx.transform.SetParent(parent, true);
                pfx.Init(pos);
                pfx.transform.localPosition = Vector2.zero;
                GameController.Instance.SFXHandler.RequestFire(pos);
            }
        }
        
        public void RequestFire(Vector2 pos, Transform parent)
        {
            PFX pfx = getFire();

            if (pfx != null)
            {
                pfx.transform.SetParent(parent, true);
                pfx.Init(pos);
                pfx.transform.localPosition = Vector2.zero;
                GameController.Instance.SFXHandler.RequestFire(pos);
            }
        }

        public void RequestWheelFire(Vector2 pos, Transform parent)
        {
            PFX pfx = getWheelFire();

            if (pfx != null)
            {
                // Unlike RequestFire, the position given by Init (world pos) is kept as the offset
                // from the parent.
                pfx.transform.SetParent(parent);
                pfx.Init(pos);
            }
        }

        /// <summary>
        /// id must be a valid index into the pool for PFXType; writing the id back marks that slot
        /// free for the get methods.
        /// </summary>
        public void OnParticlesStopped(PFX.Type PFXType, int id)
        {
            switch (PFXType)
            {
                case PFX.Type.VehicleToVehicleCollisionDust:
                    _vehicleToVehicleCollisionDust_Offset[id] = id;
                    break;
                case PFX.Type.Glass:
                    _glass_Offset[id] = id;
                    break;
                case PFX.Type.Sparks:
                    _sparks_Offset[id] = id;
                    break;
                case PFX.Type.Explosion:
                    _explosion_Offset[id] = id;
                    break;
                case PFX.Type.Fire:
                    _fire_Offset[id] = id;
                    break;
                case PFX.Type.WheelFire:
                    _wheelFire_Offset[id] = id;
                    break;
            }
        }

        /// <summary>
        /// Linear scan that claims the first free slot by writing -1, so the same instance is not
        /// handed out twice until it reports back. Returns null when every slot is claimed. The
        /// other get methods work the same way on their own pools.
        /// </summary>
        private PFX getVehicleToVehicleCollisionDust()
        {
            int iterator = -1;
            int length = _vehicleToVehicleCollisionDust_Offset.Length;

            while ((++iterator) != length)
            {
                if (_vehicleToVehicleCollisionDust_Offset[iterator] != -1)
                {
                    _vehicleToVehicleCollisionDust_Offset[iterator] = -1;
                    return _vehicleToVehicleCollisionDust_Pool[iterator];
                }
            }

            return null;
        }


        private PFX getGlass()
        {
            int iterator = -1;
            int length = _glass_Offset.Length;

            while ((++iterator) != length)
            {
                if (_glass_Offset[iterator] != -1)
                {
                    _glass_Offset[iterator] = -1;
                    return _glass_Pool[iterator];
                }
            }

            return null;
        }

        private PFX getSparks()
        {
            int iterator = -1;
            int length = _sparks_Offset.Length;

            while ((++iterator) != length)
            {
                if (_sparks_Offset[iterator] != -1)
                {
                    _sparks_Offset[iterator] = -1;
                    return _sparks_Pool[iterator];
                }
            }

            return null;
        }

        private PFX getExplosion()
        {
            int iterator = -1;
            int length = _explosion_Offset.Length;

            while ((++iterator) != length)
            {
                if (_explosion_Offset[iterator] != -1)
                {
                    _explosion_Offset[iterator] = -1;
                    return _explosion_Pool[iterator];
                }
            }

            return null;
        }

        private PFX getFire()
        {
            int iterator = -1;
            int length = _fire_Offset.Length;

            while ((++iterator) != length)
            {
                if (_fire_Offset[iterator] != -1)
                {
                    _fire_Offset[iterator] = -1;
                    return _fire_Pool[iterator];
                }
            }

            return null;
        }

        private PFX getWheelFire()
        {
            int iterator = -1;
            int length = _wheelFire_Offset.Length;

            while ((++iterator) != length)
            {
                if (_wheelFire_Offset[iterator] != -1)
                {
                    _wheelFire_Offset[iterator] = -1;
                    return _wheelFire_Pool[iterator];
                }
            }

            return null;
        }
    }
}
