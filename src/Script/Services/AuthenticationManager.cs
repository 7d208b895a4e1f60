/*
 * Signs the player in through SignInService and reports the social id back through a callback.
 * Authenticate uses Facebook sign-in when a Facebook session already exists and device sign-in
 * otherwise. ConnectToFacebook first logs in to Facebook and then signs in with it. Every path
 * ends in OnSignedIn, which marks the manager as authenticated and passes the id to the caller.
 */
using System;
using Script.Base;
using SignIn;

namespace Script.Services
{
    public class AuthenticationManager : Manager<AuthenticationManager>
    {
        private DataManager _dataManager;

        /// <summary>
        /// Only OnSignedIn sets this, always to true, and nothing in this class sets it back to
        /// false.
        /// </summary>
        public bool IsAuthenticated { get; private set; }

        protected override void Init(Context context)
        {
            _dataManager = context.Get<DataManager>();
        }
        
        public void Authenticate(Action<CustomAuthenticationResponse> callback)
        {
            TryAuthenticate(callback);
        }
        
        
        /// <summary>
        /// The Facebook check runs on each call, so a session opened earlier by ConnectToFacebook
        /// makes a later Authenticate use the Facebook path.
        /// </summary>
        private void TryAuthenticate(Action<CustomAuthenticationResponse> callback)
        {
            if (SignInService.IsLoggedInToFacebook)
                AuthenticateWithFacebook(callback);
            else
                AuthenticateWithDeviceId(callback);
        }

        public void ConnectToFacebook(Action<CustomAuthenticationResponse> callback)
        {
            LoginToFacebook(callback);
        }

        private void AuthenticateWithDeviceId(Action<CustomAuthenticationResponse> callback)
        {
            SignInService.SignInWithDevice(socialId => OnSignedIn(socialId, callback));
        }

        
        private void AuthenticateWithFacebook(Action<CustomAuthenticationResponse> callback)
        {
            SignInService.SignInWithFacebook(socialId => OnSignedIn(socialId, callback));
        }

        private void LoginToFacebook(Action<CustomAuthenticationResponse> callback)
        {
            SignInService.LogInToFacebook(() => AuthenticateWithFacebook(callback));
        }

        private void OnSignedIn(string socialId, Action<CustomAuthenticationResponse> callback)
        {
            IsAuthenticated = true;
            callback(new CustomAuthenticationResponse {SocialId = socialId});
        }
    }

    public class CustomAuthenticationResponse
    {
        public bool HasErrors;
        public string SocialId;
    }
}
