/*
 * Keeps a fixed pool of 64 FloatingPoints copies cloned from PointsRef. It hands a free copy to
 * each RequestPoints call and takes it back through ReturnToPool by id.
 */
using UnityEngine;

namespace Script.GamePlay.HUD
{
    public class PointsPlotter : MonoBehaviour
    {
        public FloatingPoints PointsRef;
        private FloatingPoints[] _pool;
        /// <summary>
        /// Per slot, holding the slot's own index means free and -1 means in use.
        /// </summary>
        private int[] _poolOffset;
        private Canvas _canvas;
        
        private void Awake()
        {
            _canvas         = GetComponent<Canvas>();
            _canvas.enabled = false;
            const int maxNumberOfInstances = 64;
            _pool       = new FloatingPoints[maxNumberOfInstances];
            _poolOffset = new int  [maxNumberOfInstances];

            var prefabGo = PointsRef.gameObject;
            for (var i = 0; i < maxNumberOfInstances; i++)
            {
                _poolOffset[i] = i;

                var inst = Instantiate(prefabGo);
                inst.transform.SetParent(transform);
                inst.hideFlags = HideFlags.HideInHierarchy;

                var points = inst.GetComponent<FloatingPoints>();
                points.id = i;
                points.SetUp(this);
                _pool[i] = points;
            }
 
            // The reference object is destroyed after cloning, so only the 64 pool copies remain.
            Destroy(prefabGo);
        }

        public void TurnOnPointsCanvas()
        {
            _canvas.enabled = true;
        }
 
        /// <summary>
        /// When all 64 copies are in use, the request is dropped silently.
        /// </summary>
        public void RequestPoints(Vector2 pos, int amount)
        {
            var points = getFreeInstance();
 
            if (points == null) return;
       
            points.Init(pos, amount);
        }

        /// <summary>
        /// The id must be the one assigned at creation, which is also the slot index.
        /// </summary>
        public void ReturnToPool(int id)
        {
            //Keep track of which instances are free
            _poolOffset[id] = id;
        }
 
        /// <summary>
        /// Scans linearly from 0, so the lowest free slot is reused first.
        /// </summary>
        private FloatingPoints getFreeInstance()
        {
            for (var i = 0; i < _poolOffset.Length; i++)
            {
                if (_poolOffset[i] == -1) continue;
                _poolOffset[i] = -1;
                return _pool[i];
            }
            return null;
        }
    }
}
