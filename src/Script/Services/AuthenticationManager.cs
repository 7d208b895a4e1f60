using System;
using Script.Base;

namespace Script.Services
{
    public class AuthenticationManager : Manager<AuthenticationManager>
    {
        private DataManager _dataManager;

        public bool IsAuthenticated { get; private set; }

        protected override void Init(Context context)
        {
            _dataManager = context.Get<DataManager>();
        }
        
        public void Authenticate(Action<CustomAuthenticationResponse> callback)
        {
        }
        
        
        private void TryAuthenticate(Action<CustomAuthenticationResponse> callback)
        {
        }

        public void ConnectToFacebook(Action<CustomAuthenticationResponse> callback)
        {
        }

        private void AuthenticateWithDeviceId(Action<CustomAuthenticationResponse> callback)
        {
        }

        
        private void AuthenticateWithFacebook(Action<CustomAuthenticationResponse> callback)
        {
        }

        private void LoginToFacebook(Action<CustomAuthenticationResponse> callback)
        {
        }
    }

    public class CustomAuthenticationResponse
    {
        public bool HasErrors;
        public string SocialId;
    }
}
