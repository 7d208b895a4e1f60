// Stand-in for the rewarded-video ad service, written for this project (the game's calls to its
// ad SDK were removed): no ad network is reached; showing an ad logs it and reports it watched.
using System;
using UnityEngine;

namespace Advertising
{
    public static class RewardedAdService
    {
        public static void Show(Action onRewarded, Action onDeclined, Action onUnavailable)
        {
            Debug.Log("[ads] rewarded video shown and watched");
            onRewarded();
        }
    }
}
