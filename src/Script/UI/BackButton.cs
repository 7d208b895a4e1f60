/*
 * Turns a back-button press into a static event that names the current screen and the screen
 * popped from ScreenHistory.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Script.UI
{
    public class BackButton : MonoBehaviour
    {
        public delegate void BackButtonPressed(UIScreens screenType, UIScreens callingScreen);
        public static event BackButtonPressed OnBackButtonPressed;    

        public UIScreens CurrentScreen;
        public UIScreens Caller = UIScreens.TitleScreen;

        public void OnPress()
        {
            // With no subscribers, history is left alone, because the pop happens only inside this
            // check.
            if (OnBackButtonPressed != null)
            {
                UIScreens previousScreen = ScreenHistory.Instance.GetPreviousScreen();
                OnBackButtonPressed.Invoke(CurrentScreen, previousScreen);
            }
        }
    }
}
