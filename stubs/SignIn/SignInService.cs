// Stand-in for the sign-in service and its Facebook log-in, written for this project (the game's
// calls to them were removed): no server or Facebook is reached. It signs in the player of this
// machine: with the device, the social id is SystemInfo.deviceUniqueIdentifier; with Facebook, an
// id made from it, once the player has logged in. The log-in lasts as long as the process (each
// boot of the engine counts as a new one).
using System;
using UnityEngine;

namespace SignIn
{
    public static class SignInService
    {
        public static bool IsLoggedInToFacebook { get; private set; }

        static SignInService()
        {
            Engine.Resetting += () => IsLoggedInToFacebook = false;
        }

        public static void LogInToFacebook(Action onLoggedIn)
        {
            IsLoggedInToFacebook = true;
            onLoggedIn();
        }

        public static void SignInWithDevice(Action<string> onSignedIn) => SignIn(SystemInfo.deviceUniqueIdentifier, onSignedIn);

        public static void SignInWithFacebook(Action<string> onSignedIn) => SignIn("fb" + SystemInfo.deviceUniqueIdentifier, onSignedIn);

        private static void SignIn(string socialId, Action<string> onSignedIn)
        {
            Debug.Log("[sign-in] signed in as " + socialId);
            onSignedIn(socialId);
        }
    }
}
