/*
 * Controls a persistent full-screen overlay that is faded in to hide a screen or scene change and
 * faded out once the new content is ready. It can also show a splash image, a random localized tip
 * and loading text. The first instance survives scene loads and the others destroy themselves.
 * ShowSplashScreen is set from outside before FadeUp, and FadeDown resets it, so each splash
 * covers only one transition.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Script.UI
{
    public class CoverAllCanvas : MonoBehaviour
    {
        public static CoverAllCanvas Instance { get; private set; }
        public bool OnByDefault;
        public bool ShowSplashScreen;
        public Image SplashScreen;
        public GameObject LoadingText;
        private Canvas _canvas;
        private CanvasGroup _canvasGroup;
        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
                _canvas = GetComponent<Canvas>();
                _canvasGroup = GetComponent<CanvasGroup>();
                ChangeTip();
                // With OnByDefault the overlay starts fully opaque and fades out shortly after
                // launch. Otherwise it starts hidden.
                _canvas.enabled = OnByDefault;
                SplashScreen.enabled = false;
                LoadingText.SetActive(false);
                if (OnByDefault)
                {
                    fadeDownAtStart();  
                }
               }
            else
            {
                Destroy(gameObject);
            }
        }
 
        public void FadeUp()
        {
            // The splash image, tip and loading text appear together, only when a caller has set
            // ShowSplashScreen.
            SplashScreen.enabled = ShowSplashScreen;
            _tipLocalization.gameObject.SetActive(ShowSplashScreen);
            LoadingText.SetActive(ShowSplashScreen);
            ChangeTip();
            // Alpha is reset to 0 before the canvas is enabled, so the overlay fades in and never
            // flashes at its previous opacity.
            _canvasGroup.alpha = 0f;
            _canvas.enabled = true;
            _canvasGroup.DOFade(1f, 0.2f);
        }

        /// <summary>
        /// Waits delay seconds (0.4 by default), fades over 0.3 seconds, then disables the canvas
        /// and clears the splash request.
        /// </summary>
        public void FadeDown(float delay = 0.4f)
        {
            _canvasGroup.DOFade(0f, 0.3f).SetDelay(delay).OnComplete(() =>
            {
                _canvas.enabled = false;
                ShowSplashScreen = false;
            });
        }

        /// <summary>
        /// Used only at startup. Unlike FadeDown, it leaves ShowSplashScreen as it is.
        /// </summary>
        private void fadeDownAtStart()
        {
            _canvasGroup.alpha = 1;
            _canvasGroup.DOFade(0f, 0.3f).SetDelay(0.1f).OnComplete(() =>
            {
                _canvas.enabled = false;
            });

        }

        [SerializeField] private I2.Loc.Localize _tipLocalization;

        private void ChangeTip()
        {
            // Random.Range with ints excludes the upper bound, so the pick is 0 to 34. A single
            // digit is zero-padded: 7 becomes "07", giving the term "Top Tip 07".
            string tip = Random.Range(0, 35).ToString();
            if (tip.Length < 2)
            {
                tip = tip.Insert(0, "0");
            }
            _tipLocalization.Term = "Top Tip " + tip;
        }
        
    }
}
