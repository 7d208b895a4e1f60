/*
 * Shows a popup offering a rewarded ad for a respin. DisplayAdPopUp fades it in, and the watch
 * button requests an ad from Advertising.RewardedAdService. Every outcome logs an analytics event
 * and closes the popup. Unlike RewardAdPopUpHandler, it carries no level number and has two static
 * events. OnRewardAdViewed fires when the reward is granted, and OnRewardAdSkipped fires when the
 * close button is pressed. A declined or unavailable ad raises neither event.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Script.UI.Ads
{
    public class RewardRespinAdPopUpHandler : MonoBehaviour
    {
        public delegate void RewardAdViewed();

        public static event RewardAdViewed OnRewardAdViewed;
        
        public delegate void RewardAdSkipped();

        public static event RewardAdSkipped OnRewardAdSkipped;

        public Button AdWatchButton;


        public static RewardRespinAdPopUpHandler Instance { get; private set; }

        private Canvas _canvas;
        private CanvasGroup _canvasGroup;

        private void Awake()
        {
            // private static instance allows classes to speak to each other through static methods

            // destroy this component if there is already an instance, during scene reload for example
            if (Instance == null)
            {
                Instance = this;

                _canvas = GetComponent<Canvas>();
                _canvasGroup = GetComponent<CanvasGroup>();
                _canvas.enabled = false;
            }
            else
            {
                // Instance already exists
                Destroy(gameObject);
            }
        }

        private void OnDestroy()
        {
            // This guard stops a duplicate destroyed in Awake from clearing the live Instance.
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void DisplayAdPopUp()
        {
            AdWatchButton.enabled = true;
            
            _canvasGroup.alpha = 0;
            _canvasGroup.interactable = false;

            _canvas.enabled = true;
            // Input is enabled only after the 1 s delay plus the 0.2 s fade, so early taps are
            // ignored.
            _canvasGroup.DOFade(1, 0.2f).SetDelay(1).OnComplete(() => _canvasGroup.interactable = true);
        }

        public void OnAdButtonPressed()
        {
            // Disabling the button first stops repeated presses from requesting more ads while one
            // is showing.
            AdWatchButton.enabled = false;
            Advertising.RewardedAdService.Show(rewardGranted, OnRewardDeclined, OnRewardUnavailable);
        }

        public void OnCloseButtonPressed()
        {
            AnalyticsHandler.Instance.Log("RespinRewardClosed");
            // Only the close button raises the skip event, and it fires before the fade-out
            // starts.
            OnRewardAdSkipped?.Invoke();
            close();
        }

        private void close()
        {
            AdWatchButton.enabled = false;
            _canvasGroup.interactable = false;
            // The canvas stays enabled until the fade-out completes, then is switched off.
            _canvasGroup.DOFade(0, 0.2f).OnComplete(() => _canvas.enabled = false);
        }

        void rewardGranted()
        {
            AnalyticsHandler.Instance.Log("RespinRewardAdViewed");
            close();
            // Listeners run after closing has started, so the popup is already fading when they
            // react.
            OnRewardAdViewed?.Invoke();
        }

        private void OnRewardDeclined()
        {
            AnalyticsHandler.Instance.Log("RespinRewardAdDeclined");
            close();
        }

        private void OnRewardUnavailable()
        {
            AnalyticsHandler.Instance.Log("RespinRewardAdUnavailable");
            close();
        }
    }
}
