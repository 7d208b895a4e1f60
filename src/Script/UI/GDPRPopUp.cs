/*
 * Handles a consent popup's canvas: hides it and opens the terms or privacy page in the system
 * browser.
 */
using UnityEngine;

namespace Script.UI
{
    public class GDPRPopUp : MonoBehaviour
    {
        private Canvas _canvas;

        void Start()
        {
            _canvas = GetComponent<Canvas>();
        }

        public void Display()
        {
        }

        /// <summary>
        /// Looks up the Canvas again if Hide runs before Start has cached it, for example when
        /// TitleScreen.PreStart calls it early.
        /// </summary>
        public void Hide()
        {
            if (_canvas == null)
            {
                _canvas = GetComponent<Canvas>();
            }
            _canvas.enabled = false;
        }

        public void OnTermsPressed()
        {
            Application.OpenURL("https://www.publisher.example/tos.php");
        }

        public void OnPrivacyPressed()
        {
            Application.OpenURL("https://www.publisher.example/pp.php");
        }

        /// <summary>
        /// Accepting only hides the popup.
        /// </summary>
        public void OnAcceptPressed()
        {
            Hide();
        }
    }
}
