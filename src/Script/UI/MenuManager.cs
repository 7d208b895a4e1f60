/*
 * Drives menu navigation for the whole session. Screen buttons, back presses and Unity's
 * sceneLoaded callback all come through this persistent singleton. It decides whether to load a
 * screen's scene (additive or single) or to reuse one already loaded. _selectedScreen records
 * which screen was asked for. _loadedScreens marks a screen as loaded once its scene arrives.
 * Already-loaded screens are woken through OnInitLoadedScene, which each ScreenBoilerPlate matches
 * against its CurrentScreen. Most transitions wait 0.5 seconds, so CoverAllCanvas has time to fade
 * up first. Going to gameplay clears every loaded flag and loads GamePlay in Single mode.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using DG.Tweening;
using Script.UI.LevelSelect;
using Script.UI.Settings;
using Script.UI.Profile;
using Script.UI.Avatar;
using Script.UI.Garage;
using Script.UI.Shop;

namespace Script.UI
{
    public class MenuManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance, which survives scene loads. Later copies deactivate and
        /// destroy themselves.
        /// </summary>
        public static MenuManager Instance { get; private set; }
        [ShowInInspector]
        [SerializeField] private UIScreens _selectedScreen;

        private string _thisSceneName;
        /// <summary>
        /// Marks which screens already have their scene loaded, keyed by screen. sceneLoaded sets
        /// an entry to true, and ClearAll resets them all.
        /// </summary>
        private Dictionary<UIScreens, bool> _loadedScreens;
        /// <summary>
        /// Maps each navigable screen to its scene name. TitleScreen and Game are not keys, so
        /// looking them up throws KeyNotFoundException.
        /// </summary>
        private Dictionary<UIScreens, string> _loadedScreenNames;

        public bool IsShopShortCut;


        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
                // Sets how Unity uploads assets asynchronously: up to 4 ms per frame with a 16 MB
                // ring buffer.
                QualitySettings.asyncUploadTimeSlice = 4;
                QualitySettings.asyncUploadBufferSize = 16;
                init();
            }
            else
            {
                // The duplicate is deactivated before its deferred Destroy, so it does not stay
                // active with the static event subscriptions.
                gameObject.SetActive(false);
                Destroy(gameObject);
            }
        }

        private void init()
        {
            _loadedScreens = new Dictionary<UIScreens, bool>()
       {
           {UIScreens.Settings, false },
           {UIScreens.Shop, false},
           {UIScreens.Arena, false},
           {UIScreens.Challenges, false},
           {UIScreens.LevelSelect, false},
           {UIScreens.Garage, false},
           {UIScreens.ProfilePage, false},
           {UIScreens.Scoreboard, false},
           {UIScreens.Multiplayer, false},
           {UIScreens.Avatar, false},
       };


            Scene scene = SceneManager.GetActiveScene();
            // Remembers the scene this manager started in, so sceneLoaded can ignore reloads of
            // it.
            _thisSceneName = scene.name;

            _loadedScreenNames = new Dictionary<UIScreens, string>()
        {
            {UIScreens.Settings, "SettingsScreen"},
            {UIScreens.Shop, "ShopScreen"},
            {UIScreens.Arena, "ArenaScreen"},
            {UIScreens.Challenges, "ChallengesScreen"},
            {UIScreens.LevelSelect, "LevelSelectScreen"},
            {UIScreens.Garage, "GarageScreen"},
            {UIScreens.ProfilePage, "ProfilePage"},
            {UIScreens.Scoreboard, "ScoreboardScreen"},
            {UIScreens.Multiplayer, "MultiplayerScreen"},
            {UIScreens.Avatar, "AvatarScreen"},
        };
        }


        public delegate void InitLoadedScene(UIScreens currentScreen);
        /// <summary>
        /// Raised with a screen value to ask an already-loaded screen to show itself again. Only
        /// the ScreenBoilerPlate whose CurrentScreen matches responds.
        /// </summary>
        public static event InitLoadedScene OnInitLoadedScene;

        private void OnEnable()
        {
            // Every subscription here is undone in OnDisable. The static events would otherwise
            // keep calling a disabled manager.
            SceneManager.sceneLoaded += sceneLoaded;
            BackButton.OnBackButtonPressed += backButtonPressed;
            LevelSelectScreen.OnLoadScreenButtonPressed += buttonPressed;
            SettingsScreen.OnLoadScreenButtonPressed += buttonPressed;
            ProfilePage.OnLoadScreenButtonPressed += buttonPressed;
            // Only the title screen gets its own handler, because it chooses single or additive
            // loading and can clear the loaded flags.
            TitleScreen.OnLoadScreenButtonPressed += buttonPressedTitleScreen;
            GarageScreen.OnLoadScreenButtonPressed += buttonPressed;
            ShopScreen.OnLoadScreenButtonPressed += buttonPressed;
            ScoreboardScreen.OnLoadScreenButtonPressed += buttonPressed;
            AvatarPageController.OnLoadScreenButtonPressed += buttonPressed;
        }

        private void OnDisable()
        {
            SceneManager.sceneLoaded -= sceneLoaded;
            BackButton.OnBackButtonPressed -= backButtonPressed;
            LevelSelectScreen.OnLoadScreenButtonPressed -= buttonPressed;
            SettingsScreen.OnLoadScreenButtonPressed -= buttonPressed;
            ProfilePage.OnLoadScreenButtonPressed -= buttonPressed;
            TitleScreen.OnLoadScreenButtonPressed -= buttonPressedTitleScreen;
            GarageScreen.OnLoadScreenButtonPressed -= buttonPressed;
            ShopScreen.OnLoadScreenButtonPressed -= buttonPressed;
            ScoreboardScreen.OnLoadScreenButtonPressed -= buttonPressed;
            AvatarPageController.OnLoadScreenButtonPressed -= buttonPressed;
        }

        public void LoadingGameFromLevelSelect()
        {
            GameLoaded();
        }

        /// <summary>
        /// Called as gameplay starts. Every scene-backed screen becomes "not loaded", so the next
        /// menu visit loads its scene fresh.
        /// </summary>
        public void GameLoaded()
        {
            ClearAll();
            _selectedScreen = UIScreens.Game;
        }

        public void ClearAll()
        {
            // Rebuilds the same ten entries that init creates. They are cleared and re-added
            // rather than set one by one.
            _selectedScreen = UIScreens.None;
            _loadedScreens.Clear();
            _loadedScreens.Add(UIScreens.Settings, false);
            _loadedScreens.Add(UIScreens.Shop, false);
            _loadedScreens.Add(UIScreens.Arena, false);
            _loadedScreens.Add(UIScreens.Challenges, false);
            _loadedScreens.Add(UIScreens.LevelSelect, false);
            _loadedScreens.Add(UIScreens.Garage, false);
            _loadedScreens.Add(UIScreens.ProfilePage, false);
            _loadedScreens.Add(UIScreens.Scoreboard, false);
            _loadedScreens.Add(UIScreens.Multiplayer, false);
            _loadedScreens.Add(UIScreens.Avatar, false);

        }

        /// <summary>
        /// screens must be a key of _loadedScreenNames. The scene replaces everything in Single
        /// mode, and sceneLoaded then marks it loaded.
        /// </summary>
        public void GameComplete(UIScreens screens)
        {
            _selectedScreen = screens;
            SceneManager.LoadScene(_loadedScreenNames[_selectedScreen], LoadSceneMode.Single);
        }

        public void LeaveGarage()
        {
            // After 0.5 seconds, clears the loaded flags, selects Game and replaces the current
            // scenes with GamePlay.
            DOVirtual.DelayedCall(0.5f, () =>
            {
                GameLoaded();
                SceneManager.LoadScene("GamePlay", LoadSceneMode.Single);
            });
        }

        public void LoadGarage()
        {
            SceneManager.LoadScene("GarageScreen", LoadSceneMode.Single);
        }


        /// <summary>
        /// Adds SpotLightScreen on top of the current scenes instead of replacing them.
        /// </summary>
        public void LoadSpotLightScreen()
        {
                SceneManager.LoadScene("SpotLightScreen", LoadSceneMode.Additive);
        }



        public void buttonPressed(UIScreens screenType)
        {
            Debug.Log("MenuManager::buttonPressed " + _selectedScreen + " to " + screenType);
            _selectedScreen = screenType;
            // Game is never loaded additively. The splash is requested, then GamePlay replaces
            // everything after the delay.
            if (_selectedScreen == UIScreens.Game)
            {
                CoverAllCanvas.Instance.ShowSplashScreen = true;
                LeaveGarage();
                return;
            }

            // When the last history entry is Game, Settings is forced back to "not loaded", so its
            // scene is loaded again.
            if(ScreenHistory.Instance.IsComingFromGame()){
                Debug.Log($"Hack the settings screen to not loaded");
                _loadedScreens[UIScreens.Settings] = false;
            }


            // Example: on the first press of Shop, the flag is false, so "ShopScreen" loads
            // additively after 0.5 seconds and sceneLoaded sets the flag. On a later press, only
            // OnInitLoadedScene(Shop) is raised.
            if (_loadedScreens[_selectedScreen])
            {
                Debug.Log("Already loaded, just show it");
                DOVirtual.DelayedCall(0.5f, () =>
                {
                    if (OnInitLoadedScene != null)
                    {
                        // _selectedScreen is read when the delayed call runs, not when the button
                        // was pressed.
                        OnInitLoadedScene.Invoke(_selectedScreen);
                    }
                });
            }
            else
            {
                Debug.Log("Not Loaded, load async");
                // The scene name is captured before the delay, so the screen chosen at press time
                // is the one loaded.
                string sceneName = _loadedScreenNames[_selectedScreen];
                DOVirtual.DelayedCall(0.5f, () =>
                {
                    SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
                });
            }
        }

        private void buttonPressedTitleScreen(UIScreens screenType)
        {
            Debug.Log("MenuManager::buttonPressedTitleScreen " + _selectedScreen + " to " + screenType);
            // Going to level select or to the game starts from a clean set of loaded flags.
            if (screenType == UIScreens.LevelSelect || screenType == UIScreens.Game)
            {
                Debug.Log("HAX");
                ClearAll();
            }
            _selectedScreen = screenType;

            if (_selectedScreen == UIScreens.Game)
            {
                CoverAllCanvas.Instance.ShowSplashScreen = true;
                LeaveGarage();
                return;
            }


            // Multiplayer and Settings load on top of the title scene. Other targets, such as
            // LevelSelect, replace it.
            LoadSceneMode loadingMode = LoadSceneMode.Single;
            if (_selectedScreen == UIScreens.Multiplayer || _selectedScreen == UIScreens.Settings)
            {
                loadingMode = LoadSceneMode.Additive;
            }

            if (_loadedScreens[_selectedScreen])
            {
                Debug.Log("Init " + _selectedScreen);
                DOVirtual.DelayedCall(0.5f, () =>
                {
                    if (OnInitLoadedScene != null)
                    {
                        OnInitLoadedScene.Invoke(_selectedScreen);
                    }
                });
            }
            else
            {
                string sceneName = _loadedScreenNames[_selectedScreen];
                Debug.Log("Load " + _selectedScreen);

                DOVirtual.DelayedCall(0.5f, () =>
                {
                    SceneManager.LoadSceneAsync(sceneName, loadingMode);
                }); 
            }
        }

        void sceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // Reloads of the manager's own scene, and anything loaded while the game is selected,
            // do not count as menu screens.
            if (scene.name == _thisSceneName)
            {
                return;
            }
            if (_selectedScreen == UIScreens.Game)
            {
                return;
            }
            CoverAllCanvas.Instance.FadeDown();
            // Marks whichever screen is selected when the load finishes, which is taken to be the
            // scene just loaded. Then the overlay fades down.
            _loadedScreens[_selectedScreen] = true;
        }



        /// <summary>
        /// callingScreen comes from ScreenHistory.GetPreviousScreen, which gives TitleScreen when
        /// the history is empty.
        /// </summary>
        private void backButtonPressed(UIScreens screenType, UIScreens callingScreen)
        {
            // Going back into the game reloads GamePlay from scratch, and every loaded flag is
            // cleared first.
            if (callingScreen == UIScreens.Game)
            {
                DOVirtual.DelayedCall(0.5f, () =>
                {
                    GameLoaded();
                    SceneManager.LoadScene("GamePlay", LoadSceneMode.Single);
                });
                return;
            }

            DOVirtual.DelayedCall(0.5f, () =>
            {
                if (OnInitLoadedScene != null)
                {
                    // The previous screen's scene is assumed to be still loaded. It only
                    // re-initialises and fades the overlay down.
                    OnInitLoadedScene.Invoke(callingScreen);
                }
            });

        }

        public void LoadTest()
        {
            SceneManager.LoadScene("Test");
        }
    }
}
