/*
 * Title screen with Single Player, Multiplayer and Settings buttons. Each button raises a static
 * event that MenuManager handles, then fades this screen out behind the overlay. At start it hides
 * the consent popup once the player has earned stars. It also registers a receiver for
 * LanguageChangeEvent on the shared event shell, so the flag icon follows later language changes.
 * That receiver is removed when the screen is destroyed.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Script.Extensions;

namespace Script.UI
{
    /// <summary>
    /// Carries no data. The type alone identifies a language change to the event receiver.
    /// </summary>
    public class LanguageChangeEvent : EventSender
    {

    }
    public class TitleScreen : ScreenBoilerPlate
    {
        public delegate void LoadScreenButtonPressed(UIScreens sceneToLoad);
        public static event LoadScreenButtonPressed OnLoadScreenButtonPressed;

        public bool IgnoreMultiplayerButton;
        public GDPRPopUp GDPRPopUp;

        [SerializeField] private CanvasGroup _mainMenuGroup;
        [SerializeField] private Image _languageImage;
        [SerializeField] private Sprite[] _languageSprites;

        EventReceiver<LanguageChangeEvent> _receiver;

        public override void PreStart()
        {
            CurrentScreen = UIScreens.TitleScreen;
            SetLanguageIcon();
            // Players who already have stars do not see the consent popup again.
            if (DataManager.Data.AwardedStars > 0)
            {
                GDPRPopUp.Hide();
            }

            // The receiver is created and registered only once per screen, even if PreStart runs
            // again.
            if (_receiver == null)
            {
                _receiver = new EventReceiver<LanguageChangeEvent>()
                {
                    RegistratedAction = (e) =>
                    {
                        SetLanguageIcon();
                    }
                };
                Script.Base.Context.Instance.EventShell.RegisterReceiver(_receiver);
            }

        }

        private void GDPRCallBackRequired()
        {
        }

        private void GDPRCallBackNotRequired()
        {
            GDPRPopUp.Hide();
        }

        private void OnDestroy() {
            if (_receiver != null) {
                // Removes the receiver so the shared event shell no longer calls this destroyed
                // screen.
                Script.Base.Context.Instance.EventShell.RemoveReceiver<LanguageChangeEvent>(_receiver);
            }
        }

        public override void OnEnableExtra()
        {

        }
        public override void OnDisableExtra()
        {
        }

        public void OnSinglePlayerPressed()
        {
            AnalyticsHandler.Instance.Log("PlayingSinglePlayer");
            if (OnLoadScreenButtonPressed != null)
            {
                // Example: with 0 stars, the press goes straight to the game (logged as level 1).
                // With 3 stars it goes to LevelSelect.
                if (DataManager.Data.AwardedStars > 0)
                {
                    OnLoadScreenButtonPressed.Invoke(UIScreens.LevelSelect);
                }
                else
                {
                    AnalyticsHandler.Instance.Log("LevelStarted", "LevelNumber", "1");
                    OnLoadScreenButtonPressed.Invoke(UIScreens.Game);
                }
            }
            // The screen fades out whether or not anyone handled the event.
            hideScreen();
        }
        public void OnMultiPlayerPressed()
        {
            if (IgnoreMultiplayerButton)
            {
                return;
            }

            AnalyticsHandler.Instance.Log("PlayingMultiPlayer", "TitleScreen", "1");
            OnLoadScreenButtonPressed.Invoke(UIScreens.Multiplayer);
            hideScreen();
        }

        public void OnFBButtonPressed()
        {
        }

        public void OnSettingsPressed()
        {
            AnalyticsHandler.Instance.Log("SettingsSelected", "TitleScreen", "1");
            // TitleScreen is pushed first, so a back press from Settings pops it and returns here.
            ScreenHistory.Instance.AddToHistory(UIScreens.TitleScreen);
            OnLoadScreenButtonPressed?.Invoke(UIScreens.Settings);
            hideScreen();
        }

        private void hideScreen()
        {
            // The overlay fades up while this screen fades out over 0.2 seconds. After that, the
            // canvas is disabled.
            CoverAllCanvas.Instance.FadeUp();
            CanvasGroup.DOFade(0f, 0.2f).OnComplete(() =>
            {
                Canvas.enabled = false;
            });
        }

        private void SetLanguageIcon()
        {
            // The country code, cast to int, indexes the sprite array. There must be one sprite
            // for each code value, in the same order.
            _languageImage.sprite = _languageSprites[(int)DataManager.Data.CountryCode];
        }

    }
}
