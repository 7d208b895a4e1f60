/*
 * Handles the Facebook Like button. A press records the like in saved data, opens the game's
 * Facebook page in the browser and reports the action to ChallengeHandler.
 */
using System;
using Script.Base;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using AuthenticationManager = Script.Services.AuthenticationManager;

namespace Script.UI.Profile
{
    public class FacebookLikeButton : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _label;
        [SerializeField] private Button _button;

        private AuthenticationManager _authenticationManager;

        private void Awake()
        {
            _authenticationManager = Base.Context.Instance.Get<AuthenticationManager>();
            
            _label.text = "Like";
        }

        private void Start()
        {
            _button.onClick.AddListener(OnFBLikeButtonPressed);
        }

        public void OnFBLikeButtonPressed()
        {
            // The flag is set on the press itself; nothing here waits for or checks any result
            // from the page.
            DataManager.Data.IsLikedOnFB = true;
            Application.OpenURL("http://www.facebook.com/ExampleGamePage/");
            Debug.Log(String.Format("liked"));
            ChallengeHandler.Instance.likeOnFacebook();
        }
    }
}
