/*
 * Registers this screen as UIScreens.Challenges; all other behaviour comes from ScreenBoilerPlate.
 */
using UnityEngine;

namespace Script.UI.Challenges
{
    public class ChallengesScreen : ScreenBoilerPlate
    {
        public override void PreStart()
        {
            CurrentScreen = UIScreens.Challenges;
        }
    }
}
