/*
 * One picture-in-picture window that shows either its own feed (the ramp or stack render texture)
 * or the car feed, switching on presses. Every window subscribes to the static OnButtonPress, so a
 * press on one window is handled by all of them and by PiPHandler. Switching back to its own feed
 * plays a short static overlay, and PiPHandler.OnResetPiPTexture forces that switch.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Script.GamePlay.HUD
{
    public class PiPWindow : MonoBehaviour
    {
        public static event ButtonPress OnButtonPress;
        public delegate void ButtonPress(WindowType typeOfWindow, bool IsShowingCar);
        
        public  WindowType Window;
        public  Image      StaticOverlay;
        public  bool       IsShowingCar;
        private RawImage   _rawImage;
        private Button     _button;
        private CanvasGroup _canvasGroup;
        private Texture    _nextChannelTexture;
        private PiPHandler _piPHandler;

        /// <summary>
        /// True as soon as alpha is above zero, so it is already true during a fade-in and still
        /// true during a fade-out.
        /// </summary>
        public bool IsVisible => _canvasGroup.alpha != 0;

        public static void InvokeButtonPress(WindowType typeOfWindow, bool isShowingCar)
        {
           OnButtonPress?.Invoke(typeOfWindow, isShowingCar);
        }
        private void Awake()
        {
            // Takes whichever PiPHandler FindObjectOfType returns and reads its render textures
            // from it.
            _piPHandler   = (PiPHandler)FindObjectOfType(typeof(PiPHandler));
            _rawImage     = GetComponentInChildren<RawImage>();
            _button       = GetComponent<Button>();
            _canvasGroup  = GetComponent<CanvasGroup>();
            _canvasGroup.alpha     = 0;
            StaticOverlay.enabled = false;
        }

        private void OnEnable()
        {
            OnButtonPress        += OnWindowButtonPressed;
            PiPHandler.OnResetPiPTexture += resetTexture;
        }

        private void OnDisable()
        {
            OnButtonPress        -= OnWindowButtonPressed;
            PiPHandler.OnResetPiPTexture -= resetTexture;
        }

        public void OnPress()
        {
            OnButtonPress?.Invoke(Window, IsShowingCar);
        }

        public void Show()
        {
            _canvasGroup.DOFade(1, 0.2f).OnComplete(() => { _button.interactable = true; });
        }

        public void Hide()
        {
            _button.interactable = false;
            _canvasGroup.DOFade(0, 0.2f);
        }

        public void HideFromStart()
        {
            _button.interactable = false;
            _canvasGroup.alpha   = 0;
        }

        public void ShowCar()
        {
            IsShowingCar   = true;
            _rawImage.texture = _piPHandler.CarRT;
            Show();
        }

        /// <summary>
        /// Every window locks its button for 0.5 s after any press, then unlocks it only if
        /// visible. The pressed window swaps straight to the car feed if it was not showing it, or
        /// back to its own feed if it was, and every other window goes back to its own feed.
        /// </summary>
        private void OnWindowButtonPressed(WindowType typeOfWindow, bool IsShowingCarArg)
        {
            _button.interactable = false;
            DOVirtual.DelayedCall(0.5f, () => { _button.interactable = IsVisible; });

            if (typeOfWindow == Window)
            {
                if (!IsShowingCarArg)
                {
                    IsShowingCar = true;
                    _rawImage.texture = _piPHandler.CarRT;
                    return;
                }

                resetTexture();
                return;
            }
            resetTexture();
        }

        private void resetTexture()
        {
            // Has no effect unless the car feed is on, so repeated resets change nothing.
            if (!IsShowingCar) return;

            IsShowingCar       = false;
            _nextChannelTexture = Window == WindowType.Ramp ? _piPHandler.RampRT : _piPHandler.StackRT; 
            changeChannels();
        }

        /// <summary>
        /// The static fades up to 0.7 in 0.1 s and the texture is swapped while covered. The static
        /// then fades out over 0.2 s and is disabled.
        /// </summary>
        private void changeChannels()
        {
            StaticOverlay.enabled = true;
            StaticOverlay.DOFade(0.7f, 0.1f).OnComplete(() =>
            {
                _rawImage.texture = _nextChannelTexture;
                StaticOverlay.DOFade(0, 0.2f).OnComplete(() => { StaticOverlay.enabled = false; });
            });
        }

        public void SetButtonState(bool active)
        {
            _button.enabled = active;
        }

        public enum WindowType
        {
            Ramp, Stack
        }
    }
}
