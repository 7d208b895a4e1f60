/*
 * Scoreboard screen that tells the scoreboard service it has opened, and sends the player to Shop
 * or Settings through a static event that MenuManager handles. Leaving the screen records it in
 * ScreenHistory and fades the overlay up. Leaving also stops input right away, so the fading
 * screen takes no more clicks.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using Script.Base;
using Script.Services;
using DG.Tweening;

namespace Script.UI
{
    public class ScoreboardScreen : ScreenBoilerPlate
    {
        public delegate void LoadScreenButtonPressed(UIScreens sceneToLoad);
        public static event LoadScreenButtonPressed OnLoadScreenButtonPressed;

        /// <summary>
        /// Runs from ScreenBoilerPlate.Start before OnSceneLoaded. CurrentScreen must be set here
        /// so that event reports Scoreboard.
        /// </summary>
        public override void PreStart()
        {
            Context.Instance.Get<ScoreBoardManager>().OnScoreboardOpen();
            CurrentScreen = UIScreens.Scoreboard;
        }

        /// <summary>
        /// Runs alongside the base class's own back handler, which also fades this screen. This one
        /// additionally records history and fades the overlay up.
        /// </summary>
        private void OnBackButtonPressed(UIScreens screenType, UIScreens callingScreen)
        {
            if (screenType == CurrentScreen)
            {
                hideScreen();
            }
        }


        public void OnShopButtonPressed()
        {

            AnalyticsHandler.Instance.Log("ShopSelected", "Scoreboard", "1");
            // IsShopShortCut is set before the event, so it is already true while MenuManager
            // handles the Shop request.
            MenuManager.Instance.IsShopShortCut = true;
            OnLoadScreenButtonPressed?.Invoke(UIScreens.Shop);
            hideScreen();
        }

        public void OnSettingsButtonPressed()
        {

            AnalyticsHandler.Instance.Log("SettingsSelected", "Scoreboard", "1");
            OnLoadScreenButtonPressed?.Invoke(UIScreens.Settings);
            hideScreen();
        }

        public override void OnEnableExtra()
        {
            BackButton.OnBackButtonPressed += OnBackButtonPressed;
        }

        public override void OnDisableExtra()
        {
            BackButton.OnBackButtonPressed -= OnBackButtonPressed;
        }

        private void hideScreen()
        {
            // Recording Scoreboard lets a back press on the next screen return here. Duplicates
            // are ignored by ScreenHistory.
            ScreenHistory.Instance.AddToHistory(CurrentScreen);
            CoverAllCanvas.Instance.FadeUp();
            // Input is switched off right away, while the canvas stays enabled until the 0.5
            // second fade ends.
            CanvasGroup.interactable = false;
            CanvasGroup.blocksRaycasts = false;
            CanvasGroup.DOFade(0f, 0.5f).OnComplete(() =>
            {
                Canvas.enabled = false;
            });
        }
    }
}
