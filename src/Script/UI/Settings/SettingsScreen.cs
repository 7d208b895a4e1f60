/*
 * Runs the settings screen. Sliders load their saved volumes in PreStart, and each slider change
 * saves the value and pushes it to two AudioMixer parameters, converted to decibels. The
 * back-button subscription exists only while the screen is enabled, and both Back and Shop fade
 * the screen out.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;

namespace Script.UI.Settings
{
    public class SettingsScreen : ScreenBoilerPlate
    {
        public AudioMixer masterMixer;
        public UnityEngine.UI.Slider SFXSlider;
        public UnityEngine.UI.Slider MusicSlider;

        public CreditsHandler CreditsHandler;

        public static event LoadScreenButtonPressed OnLoadScreenButtonPressed;

        public delegate void LoadScreenButtonPressed(UIScreens sceneToLoad);

        public override void PreStart()
        {
            CurrentScreen = UIScreens.Settings;

            // Volumes are stored as normalized slider values between 0 and 1.
            SFXSlider.normalizedValue = DataManager.Data.SFXVolume;
            MusicSlider.normalizedValue = DataManager.Data.MusicVolume;
        }

        public override void OnEnableExtra()
        {
            BackButton.OnBackButtonPressed += OnBackButtonPressed;
        }

        public override void OnDisableExtra()
        {
            BackButton.OnBackButtonPressed -= OnBackButtonPressed;
        }

        public void OnSFXSliderChange()
        {
            DataManager.Data.SFXVolume = SFXSlider.normalizedValue;

            // The menu and gameplay SFX groups both follow this one slider.
            masterMixer.SetFloat("SFXVolume", linearToDecibel(SFXSlider.normalizedValue));
            masterMixer.SetFloat("GamePlaySFX", linearToDecibel(SFXSlider.normalizedValue));
        }

        public void OnMusicSliderChange()
        {
            DataManager.Data.MusicVolume = MusicSlider.normalizedValue;

            masterMixer.SetFloat("MusicVolume", linearToDecibel(MusicSlider.normalizedValue));
            masterMixer.SetFloat("GamePlayMusik", linearToDecibel(MusicSlider.normalizedValue));
        }

        public void OnCreditsButtonPressed()
        {
            CreditsHandler.Init();
        }

        public void OnShopPressed()
        {
            AnalyticsHandler.Instance.Log("ShopSelected", "Settings", "1");

            // Set before the event is raised, so handlers already see the flag as true.
            MenuManager.Instance.IsShopShortCut = true;

            if (OnLoadScreenButtonPressed != null)
            {
                OnLoadScreenButtonPressed(UIScreens.Shop);
            }

            hideScreen();
        }
        

        private void OnBackButtonPressed(UIScreens screenType, UIScreens callingScreen)
        {
            // The back event reaches every subscribed screen; only the one matching CurrentScreen
            // reacts.
            if (screenType != CurrentScreen) return;
            hideScreen();
        }
		
        private void hideScreen()
        {
            CanvasGroup.interactable = false;
            CanvasGroup.blocksRaycasts = false;

            CoverAllCanvas.Instance.FadeUp();

            CanvasGroup.DOFade(0, 0.2f).OnComplete(() =>
            {
                Canvas.enabled = false;
            });
        }

        /// <summary>
        /// Converts a 0–1 gain to decibels: 1 gives 0 dB, 0.5 about -6 dB and 0.1 gives -20 dB.
        /// Zero would give negative infinity from Log10, so it maps to -144 dB instead.
        /// </summary>
        float linearToDecibel(float linear)
        {
            float dB;

            if (linear != 0)
                dB = 20.0f * Mathf.Log10(linear);
            else
                dB = -144.0f;

            return dB;
        }
    }
}
