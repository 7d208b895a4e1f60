/*
 * A pop-up that shows the first image GarageSpriteReferences returns for a newly unlocked vehicle.
 * Display fades it in, and OnClosePressed fades it out, disables the canvas and then raises the
 * static closed event.
 */
using Script.UI.Garage;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Script.GamePlay.HUD
{
    public class VehicleUnlockedPopUp : MonoBehaviour
    {
        public delegate void VehicleUnlockedPopUpClosed();
        public static event VehicleUnlockedPopUpClosed OnVehicleUnlockedPopUpClosed;

        public Image UnlockedCarImage;
        
        [SerializeField] private GarageSpriteReferences _spriteReferences;

        private Canvas _canvas;
        private CanvasGroup _canvasGroup;
        
        // ------------------------------ BUILT-INS ----------------------------------

        private void Awake ()
        {
            _canvas = GetComponent<Canvas>();
            _canvasGroup = GetComponent<CanvasGroup>();
            _canvas.enabled = false;
        }

        // ------------------------------ METHODS ---------------------------

        public void Display(Vehicles unlockedVehicle)
        {
            // Resetting alpha makes every display fade in from fully transparent.
            _canvasGroup.alpha = 0;
            UnlockedCarImage.sprite = _spriteReferences.GetVehicleImage(unlockedVehicle, 0);
            _canvas.enabled = true;
            _canvasGroup.DOFade(1, 0.2f);
        }
        
        public void OnClosePressed()
        {
            _canvasGroup.DOFade(0, 0.2f).OnComplete(() =>
            {
                _canvas.enabled = false;
                // The event fires only after the fade-out completes, so listeners run once the
                // pop-up is already hidden.
                OnVehicleUnlockedPopUpClosed?.Invoke();
            });
        }
    }
}
