/*
 * Stores this button's CountryCode as the chosen language, logs it, and broadcasts a
 * LanguageChangeEvent so listeners can refresh their text.
 */
using Script.Base;
using UnityEngine;

namespace Script.UI.Settings
{
    public class LanguageButton : MonoBehaviour
    {
        public DataManager.CountryCodes CountryCode;

        public void OnClick()
        {
            AnalyticsHandler.Instance.Log("LanguageChanged", CountryCode.ToString(), "1");
            
            DataManager.Data.CountryCode = CountryCode;

            Context.Instance.EventShell.Broadcast(new LanguageChangeEvent());
        }
    }
}
