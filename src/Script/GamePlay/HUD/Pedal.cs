/*
 * Drives an on-screen pedal. Pointer down and up set IsDown, which raises OnIsDownChange only when
 * the value actually flips. SetActive pops the pedal in with a bounce, or fades it out and
 * deactivates it. On the first press during the Level1 tutorial stage it also shows a one-time
 * tip.
 */
using System;
using DG.Tweening;
using Script.Base;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Script.GamePlay.HUD
{
    public class Pedal : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public  event  Action<bool>  OnIsDownChange;
        private        bool          _isDown;
        private        Image         _pedalImage;
        private        DataManager   _dataManager;
        private        bool          _displayTutorialTip;

        /// <summary>
        /// Setting the same value twice raises no event, so listeners only see real transitions.
        /// </summary>
        public bool IsDown
        {
            set
            {
                if (_isDown == value) return;
                _isDown = value;
                OnIsDownChange?.Invoke(_isDown);
            }
        }

        /// <summary>
        /// Tweens with duration 0 apply at once, so the pedal starts inactive, at scale zero and
        /// 0.8 alpha, ready for Init to grow it.
        /// </summary>
        private void Awake()
        {
            gameObject.SetActive(false);
            _pedalImage = GetComponent<Image>();
            _pedalImage.DOFade(0.8f, 0);
            _pedalImage.transform.DOScale(Vector3.zero, 0);
            _dataManager        = Context.Instance.Get<DataManager>();
            _displayTutorialTip = _dataManager.CurrentTutorialStage == DataManager.TutorialStages.Level1;
        }

        public void OnPointerDown        (PointerEventData eventData)
        {
            IsDown = true;
            _pedalImage.DOFade(1, 0.2f);

            // The tip flag is cleared after the first display, so the tip shows for four seconds
            // once per pedal instance.
            if (!_displayTutorialTip) return;
            GameController.Instance.TutorialTextBoxHandler.Display(TutorialTextEnum.KeepYourFootDown, 4);
            _displayTutorialTip = false;
        }
        /// <summary>
        /// IsDown is cleared here only on Android and in the Windows editor; on other platforms it
        /// stays set until Hide or Init.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            if (Application.platform == RuntimePlatform.Android ||
                Application.platform == RuntimePlatform.WindowsEditor)
            {
                IsDown = false;
            }
            
            _pedalImage.DOFade(0.8f, 0.2f);
        }

        private void Init()
        {
            gameObject.SetActive(true);
            IsDown = false;
            _pedalImage.DOFade        (0.8f, 0);
            // Init pops the pedal from scale zero to full size over 0.5 s with a bounce.
            _pedalImage.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce);
        }

        public void SetActive(bool active)
        {
            if (active)
            {
                Init();
                return;
            }
            Hide();
        }

        /// <summary>
        /// IsDown is cleared both before the fade and again when it completes, and only then is the
        /// object deactivated.
        /// </summary>
        public void Hide()
        {
            IsDown = false;
            _pedalImage.DOFade(0, 0.2f).OnComplete(() =>
            {
                gameObject.SetActive(false);
                IsDown = false;
            });
        }
    }
}
