/*
 * Shows the credits panel. Init fades it in and resets the scroller to y 0, then waits 3 s and
 * scrolls back and forth between 0 and ScrollerMaxY, taking ScrollTime seconds each way.
 * OnCloseButtonPressed stops the scroller and fades the panel out.
 */
using DG.Tweening;
using UnityEngine;

namespace Script.UI.Settings
{
    public class CreditsHandler : MonoBehaviour
    {
        public Transform Scroller;
        public float ScrollerMaxY;
        public float ScrollTime = 10f;
        private CanvasGroup _canvasGroup;

        void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            // The panel starts inactive, and Init activates it.
            this.gameObject.SetActive(false);
        }

        public void Init()
        {
            AnalyticsHandler.Instance.Log("CreditsViewed");
            _canvasGroup.alpha = 0;

            this.gameObject.SetActive(true);

            // A zero-duration tween snaps the scroller straight to the top position.
            Scroller.DOLocalMoveY(0, 0);
            _canvasGroup.DOFade(1, 0.2f).OnComplete(startDelay);
        }

        public void OnCloseButtonPressed()
        {
            Scroller.DOKill();

            _canvasGroup.DOFade(0, 0.2f).OnComplete(() =>
            {
                this.gameObject.SetActive(false);
            });
        }

        private void startDelay()
        {
            DOVirtual.DelayedCall(3, startScrolling);
        }

        private void startScrolling()
        {
            // The delayed call from startDelay is not a tween on Scroller, so DOKill on close does
            // not cancel it; this check keeps scrolling from restarting after the panel closed.
            if (!this.gameObject.activeSelf)
            {
                return;
            }
            
            Scroller.DOLocalMoveY(ScrollerMaxY, ScrollTime).OnComplete(startReverseScrolling);
        }

        private void startReverseScrolling()
        {
            Scroller.DOLocalMoveY(0, ScrollTime).OnComplete(startScrolling);
        }
    }
}
