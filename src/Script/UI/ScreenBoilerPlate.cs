/*
 * Base class for menu screens loaded as their own scenes. It shows and hides the screen's Canvas
 * through its CanvasGroup. It joins the static back-button and MenuManager re-init events while
 * enabled. On Start, subclasses set CurrentScreen in PreStart, OnSceneLoaded announces it, and
 * Init fades the screen in. Later, MenuManager.OnInitLoadedScene calls for the matching screen
 * re-run Init without reloading the scene.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;


namespace Script.UI
{
    public class ScreenBoilerPlate : MonoBehaviour
    {
        public GameObject Camera;

        public delegate void SceneLoaded(UIScreens currentScreen);
        /// <summary>
        /// Raised from Start with the screen's CurrentScreen once the subclass has set it in
        /// PreStart.
        /// </summary>
        public static event SceneLoaded OnSceneLoaded;

        [ShowInInspector]
        public UIScreens CurrentScreen{
            get => _currentScreen;
            set => _currentScreen = value;
        }
        private UIScreens _currentScreen;

        public Canvas Canvas;

        private CanvasGroup _canvasGroup;
        public CanvasGroup CanvasGroup
        {
            get => _canvasGroup;
        }

        private void Awake()
        {
            // Canvas must carry a CanvasGroup. Without one, every fade and interactivity change
            // here fails.
            _canvasGroup = Canvas.GetComponent<CanvasGroup>();
            // The screen's own camera is enabled only when its scene is the only one loaded. When
            // it is loaded additively over another scene, the camera stays off.
            Camera.SetActive(SceneManager.sceneCount == 1);
        }

        public virtual void PreStart()
        {

        }
        private void Start()
        {
            // PreStart runs first, so CurrentScreen is already set when OnSceneLoaded fires and
            // when Init runs.
            PreStart();

            if (OnSceneLoaded != null)
            {
                OnSceneLoaded.Invoke(CurrentScreen);
            }

            Init();
        }

        private void OnEnable()
        {
            BackButton.OnBackButtonPressed += backButtonPressed;
            MenuManager.OnInitLoadedScene += sceneInitRequest;
            // Subclasses add their own subscriptions in OnEnableExtra and undo them in
            // OnDisableExtra.
            OnEnableExtra();
        }

        public virtual void OnEnableExtra()
        {

        }

        private void OnDisable()
        {
            BackButton.OnBackButtonPressed -= backButtonPressed;
            MenuManager.OnInitLoadedScene -= sceneInitRequest;
            OnDisableExtra();
        }

        public virtual void OnDisableExtra()
        {

        }

        public virtual void BackButtonPressedExtra()
        {

        }   

        private void sceneInitRequest(UIScreens screenType)
        {
            // Only the screen that MenuManager names re-initialises, and it then fades the overlay
            // down to reveal itself.
            if (screenType == CurrentScreen)
            {
                Init();
                CoverAllCanvas.Instance.FadeDown();
            }
        }

        private void backButtonPressed(UIScreens screenType, UIScreens callingScreen)
        {
            // The back press closes only the screen it was pressed on. Subclass work in
            // BackButtonPressedExtra runs before the fade starts.
            if (screenType == CurrentScreen)
            {
                BackButtonPressedExtra();
                _canvasGroup.DOFade(0f, 0.2f).OnComplete(() =>
                {
                    Canvas.enabled = false;
                });
            }
        }

        /// <summary>
        /// Makes the screen interactive at once, while it fades from its current alpha to fully
        /// visible over 0.2 seconds.
        /// </summary>
        public virtual void Init()
        {
            Canvas.enabled = true;
            _canvasGroup.interactable = true;
            _canvasGroup.blocksRaycasts = true;
            _canvasGroup.DOFade(1f, 0.2f);
        }

    }

}
