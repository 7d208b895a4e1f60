/*
 * Shows challenge-completion banners one at a time from a first-in, first-out queue.
 * AddNotification only enqueues, and nothing appears until a caller invokes InvokeFromQueue. That
 * call dequeues one entry, slides the bar in from the left, holds it, then slides it off to the
 * right and hides the canvas. ShowStateChanged and IsShowing tell callers when the bar appears and
 * disappears. One instance survives scene loads, and later copies destroy themselves.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Script.UI.PlayerXPBar
{
    public class ChallengeNotificationBar : MonoBehaviour
    {
        public static ChallengeNotificationBar Instance { get; private set; }

        public RectTransform RectTransform;
        public TextMeshProUGUI NotificationText;
        public TextMeshProUGUI XPAmount;
        public Canvas Canvas;
        private Vector3 _startPos;

        private I2.Loc.Localize _localize;

        private struct NotificationData
        {
            public string Description;
            public string XPEarned;
        }

        private Queue<NotificationData> _notifications = new Queue<NotificationData>();

        [HideInInspector]
        public bool IsShowing => Canvas.enabled;

        public event Action<bool> ShowStateChanged;

        void Awake()
        {
            // The first instance becomes the singleton and stores its on-screen position as the
            // resting point for the slide-in.
            if (Instance == null)
            {
                Instance = this;

                DontDestroyOnLoad(gameObject);

                _localize = NotificationText.GetComponent<I2.Loc.Localize>();

                _startPos = RectTransform.position;

                Canvas.enabled = false;
            }
            else
            {
                Destroy(gameObject);
            }
        }

        public void AddNotification(string description, string xpEarned)
        {
            _notifications.Enqueue(new NotificationData() {Description = description, XPEarned = xpEarned});

            Debug.Log("Challenge Complete. Added to queue-" + description + "XP= " + xpEarned);
        }

        public bool InvokeFromQueue()
        {
            // Returns false and does nothing on an empty queue; it does not check IsShowing, so
            // callers decide when to pull the next entry.
            var result = _notifications.Count > 0;

            if (_notifications.Count > 0)
            {
                NotificationData notificationData = _notifications.Dequeue();

                _localize.SetTerm(notificationData.Description);
                XPAmount.text = notificationData.XPEarned;

                Debug.Log("Invoked from Queue -" + notificationData.Description + "XP= " + notificationData.XPEarned);

                _localize.OnLocalize(true);

                Vector3 newPos = _startPos;
                // Screen.width / 3 is integer division: a width of 1920 gives x = -640, off the
                // left edge.
                newPos.x = -Screen.width / 3;
                RectTransform.position = newPos;

                Canvas.enabled = true;
                ShowStateChanged?.Invoke(true);
                
                RectTransform.DOMoveX(_startPos.x, 1).SetEase(Ease.InExpo).OnComplete(removeNotification);
            }

            return result;
        }

        private void removeNotification()
        {
            // Holds for 4 s, then slides to 1.33 × screen width over 1 s; only then is the canvas
            // hidden and false raised.
            RectTransform.DOMoveX(Screen.width * 1.33f, 1).SetEase(Ease.OutExpo).SetDelay(4).OnComplete(() =>
            {
                Canvas.enabled = false;
                ShowStateChanged?.Invoke(false);
            });
        }
    }
}
