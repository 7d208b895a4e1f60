/*
 * Passes the app quitting, pausing or losing focus on to DataManager.Data and then
 * TimeHandler.Instance. One scene-level singleton does this, so the same pair of calls can run
 * more than once as the app goes to the background.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace Script
{
    public class QuitHandler : MonoBehaviour
    {
        public static QuitHandler Instance { get; private set; }

        /// <summary>
        /// Keeps the first instance and destroys any later one. Unlike the other singletons here,
        /// it is not kept across scene loads.
        /// </summary>
        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else if (Instance != this)
            {
                Destroy(gameObject);
            }
        }

        private void OnApplicationQuit()
        {
            DataManager.Data.OnAppLostFocus();
            TimeHandler.Instance.OnAppLostFocus();
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // Only the pause itself (true) is passed on; resuming does nothing.
            if (pauseStatus)
            {
                DataManager.Data.OnAppLostFocus();
                TimeHandler.Instance.OnAppLostFocus();
            }
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            if (!hasFocus)
            {
                DataManager.Data.OnAppLostFocus();
                TimeHandler.Instance.OnAppLostFocus();

            }
        }

        private void OnDestroy()
        {
            // Clears Instance only if it points here, so a destroyed duplicate does not unregister
            // the live instance.
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
