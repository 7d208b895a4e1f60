/*
 * Keeps one speedometer prefab for each vehicle type and instantiates the matching one on request,
 * replacing any earlier instance. It shows and hides the speedometer through the CanvasGroup
 * alpha. SetSpeedo must run before DisplaySpeedo or HideSpeedo.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using Script.Base;
using Script.GamePlay.Player;
using Script.Data;

namespace Script.GamePlay.HUD
{
    public class SpeedoHandler : MonoBehaviour
    {
        // ------------------------------ FIELDS ----------------------------------
        public Speedo[] Speedos;
        private Dictionary<Vehicles, Speedo> _lookUp;

        private Speedo _currentSpeedo;
        private CanvasGroup _canvasGroup;

        // ------------------------------ BUILT INS ----------------------------------

        void Awake ()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            // The group starts invisible until DisplaySpeedo sets its alpha to 1.
            _canvasGroup.alpha = 0;
            
            _lookUp = new Dictionary<Vehicles, Speedo>(Speedos.Length);
            
            foreach (Speedo speedo in Speedos)
            {
                // Add throws if two prefabs share a VehicleType.
                _lookUp.Add(speedo.VehicleType, speedo);
            }
        }
        
        // ------------------------------ METHODS ---------------------------
        
        public Speedo SetSpeedo(Vehicles vehicle)
        {
            if (_currentSpeedo != null)
            {
                // Destroy is deferred to the end of the frame, so the old speedometer can still
                // render for that frame.
                Destroy(_currentSpeedo.gameObject);
            }
            
            // The indexer throws KeyNotFoundException for a vehicle with no prefab, and by then
            // the previous speedometer has already been destroyed.
            var requested = _lookUp[vehicle];
            _currentSpeedo = Instantiate(requested);
            // Passing false keeps the prefab's local layout under this handler rather than its
            // world position.
            _currentSpeedo.transform.SetParent(transform, false);
            _currentSpeedo.Init();
            return _currentSpeedo;
        }

        public void DisplaySpeedo()
        {
            _canvasGroup.alpha = 1;
            _currentSpeedo.Display();
        }

        public void HideSpeedo()
        {
            _currentSpeedo.Hide();
            // Hiding fades over 0.5 s, while showing jumps straight to full alpha.
            _canvasGroup.DOFade(0, 0.5f);
        }
    }
}
