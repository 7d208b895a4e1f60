/*
 * Wires a button to start a Facebook connection through AuthenticationManager. When the connect
 * callback arrives, it notifies ChallengeHandler and reloads the first scene in the build.
 */
using Script.Services;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using AuthenticationManager = Script.Services.AuthenticationManager;

namespace Script.UI.Profile
{
    public class FacebookButton : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _label;
        [SerializeField] private Button _button;

        private AuthenticationManager _authenticationManager;

        private void Awake()
        {
            // Resolved in Awake so it is ready before Start adds the click listener.
            _authenticationManager = Base.Context.Instance.Get<AuthenticationManager>();
        }

        private void Start()
        {
            _button.onClick.AddListener(OnFacebookClick);
        }

        private void OnFacebookClick()
        {
            _authenticationManager.ConnectToFacebook(OnConnect);
        }
        
        void OnConnect(CustomAuthenticationResponse result)
        {
            ChallengeHandler.Instance.connectToFacebook();
            // The result argument is not read here before scene 0 is reloaded.
            SceneManager.LoadScene(0);
        }

        private void OnDestroy()
        {
            _button.onClick.RemoveListener(OnFacebookClick);
        }
    }
}
