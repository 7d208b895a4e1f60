/*
 * A licence screen that, when play is pressed, fades itself out, then fades in a full-screen cover
 * canvas and loads the "Loader" scene once the cover is opaque.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Script.UI.Licence
{
    public class LicenceScreen : ScreenBoilerPlate
    {
        public Canvas CoverAllCanvas;

        private CanvasGroup _coverAllCanvasGroup;
        public override void PreStart()
        {
            CurrentScreen = UIScreens.Licence;
            // The cover starts disabled and transparent so it can fade in later.
            CoverAllCanvas.enabled = false;
            _coverAllCanvasGroup = CoverAllCanvas.GetComponent<CanvasGroup>();
            _coverAllCanvasGroup.alpha = 0;
        }

        public void OnPlayPressed()
        {
            // Each step waits for the previous tween, so the scene loads about 0.4 s after the
            // press.
            CanvasGroup.DOFade(0, 0.2f).OnComplete(() =>
            {
                Canvas.enabled = false;
                CoverAllCanvas.enabled = true;
                _coverAllCanvasGroup.DOFade(1, 0.2f).OnComplete(() =>
                {
                    SceneManager.LoadScene("Loader");
                });
            });
        }
    }
}
