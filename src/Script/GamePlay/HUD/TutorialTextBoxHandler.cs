/*
 * Shows tutorial tips in a text box that fades in, waits a set time, then fades out and disables
 * its canvas. It can also show three arrow overlays, which hide the text holder while they are up.
 * The English tip strings are stored in a dictionary and also passed to the I2 Localize component
 * as its term. The shared tweens _delayedCall and _fadeDown are killed before most new displays so
 * an older timer cannot hide a newer tip. The holder's Awake position is restored after every text
 * fade-out.
 */
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;

namespace Script.GamePlay.HUD
{
    public class TutorialTextBoxHandler : MonoBehaviour
    {
        // ------------------------------ FIELDS ----------------------------------
        public TextMeshProUGUI TutorialText;
        private Localize _localize;
        
        public RectTransform Holder;
        
        public GameObject SurroundWithArrow;
        public GameObject SurroundWithArrowStarCar;
        public GameObject SurroundWithArrowPeddle;
        public GameObject Tutorial;

        private CanvasGroup _canvasGroup;
        private Canvas _canvas;
        
        private Dictionary<TutorialTextEnum, string> _tipsLookUp;

        private Vector3 _startPos;

        private Tween _delayedCall;
        private Tween _fadeDown;

        private DOTweenAnimation _currentTweener;

        // ------------------------------ BUILT-INS ----------------------------------

        private void Awake()
        {
            _canvas = GetComponent<Canvas>();
            // Both the canvas and the alpha start off, so nothing renders until a display call.
            _canvas.enabled = false;
            _canvasGroup = GetComponent<CanvasGroup>();
            _canvasGroup.alpha = 0;
            _localize = TutorialText.GetComponent<Localize>();

            // This position is captured once and restored after every fade-out, which undoes any
            // PositionAtBottom move.
            _startPos = Holder.position;  
            
            SurroundWithArrow.gameObject.SetActive(false);
            SurroundWithArrowStarCar.gameObject.SetActive(false);
            SurroundWithArrowPeddle.gameObject.SetActive(false);
            
            // Any TutorialTextEnum value left out of this table makes GetTutorialCopy and Display
            // throw KeyNotFoundException.
            _tipsLookUp = new Dictionary<TutorialTextEnum, string>();
            _tipsLookUp.Add(TutorialTextEnum.Welcome, "Welcome to CrashCars.");
            _tipsLookUp.Add(TutorialTextEnum.GoGoGo, "GO,Go,GO- Put your pedal to the metal!");
            _tipsLookUp.Add(TutorialTextEnum.KeepYourFootDown, "Keep your foot down, we need SPEED!");
            _tipsLookUp.Add(TutorialTextEnum.SetYourRamp, "Set your RAMP");
            _tipsLookUp.Add(TutorialTextEnum.CheckYourStack, "Check out your STACK");
            _tipsLookUp.Add(TutorialTextEnum.DragTheRamp, "Drag this button to set the ramp");
            _tipsLookUp.Add(TutorialTextEnum.AimAtTheTop, "This is your stack. You will cause the most damage if you aim at the top!");
            _tipsLookUp.Add(TutorialTextEnum.StarCar, "Destroy this car and it can be yours!");

        }

        // ------------------------------ METHODS ---------------------------
        
        public string GetTutorialCopy(TutorialTextEnum requestedTip)
        {
            return _tipsLookUp[requestedTip];
        }
        
        public void PositionAtBottom(TutorialTextEnum tipToDisplay, float duration = 3.0f)
        {
            // A zero-duration tween moves the holder to y 70 before the tip shows, and the
            // fade-out moves it back.
            Holder.DOMoveY(70, 0);
            Display(tipToDisplay, duration);
        }

        public void DisplaySurroundWithArrow()
        {
            SurroundWithArrow.gameObject.SetActive(true);
            Holder.gameObject.SetActive(false);
            
            _delayedCall.Kill();
            _fadeDown.Kill();
            _canvas.enabled = true;
            _canvasGroup.DOFade(1, 0.2f);
            // The arrow stays up for 8 s and then fades over 0.2 s, and the text holder is
            // reactivated only when that fade completes.
            _delayedCall = DOVirtual.DelayedCall(8.0f,
                () =>
                {
                    _fadeDown = _canvasGroup.DOFade(0, 0.2f).OnComplete(() =>
                    {
                        _canvas.enabled = false;
                        SurroundWithArrow.gameObject.SetActive(false);
                        Holder.gameObject.SetActive(true);
                    });
                });
        }
        
        public void DisplaySurroundWithArrowStarCar()
        {
            SurroundWithArrowStarCar.gameObject.SetActive(true);
            Holder.gameObject.SetActive(false);
            
            _delayedCall.Kill();
            _fadeDown.Kill();
            _canvas.enabled = true;
            _canvasGroup.DOFade(1, 0.2f);
            // This matches DisplaySurroundWithArrow but holds for only 3 s.
            _delayedCall = DOVirtual.DelayedCall(3.0f,
                () =>
                {
                    _fadeDown = _canvasGroup.DOFade(0, 0.2f).OnComplete(() =>
                    {
                        _canvas.enabled = false;
                        SurroundWithArrowStarCar.gameObject.SetActive(false);
                        Holder.gameObject.SetActive(true);
                    });
                });

        }
        
        public void DisplaySurroundWithArrowPeddle()
        {
            SurroundWithArrowPeddle.gameObject.SetActive(true);
            Holder.gameObject.SetActive(false);
            
            // There is no hide timer here, so the pedal overlay stays until a later Display call
            // swaps it for the text holder.
            _canvas.enabled = true;
            _canvasGroup.DOFade(1, 0.2f);

        }
        
        public void Display(TutorialTextEnum tipToDisplay, float duration = 3.0f)
        {
            // GoGoGo shows the pedal arrow instead of text, and its duration is ignored.
            if (tipToDisplay == TutorialTextEnum.GoGoGo)
            {
                DisplaySurroundWithArrowPeddle();
                return;
            }
            
            var copy = _tipsLookUp[tipToDisplay];
            
            TutorialText.text = copy;
            // The English copy itself is given to Localize as the term key.
            _localize.SetTerm(copy);
            
            _delayedCall.Kill();
            _fadeDown.Kill();

            // When the pedal overlay is up the canvas is already visible, so only the children are
            // swapped and no second fade-in starts.
            if (SurroundWithArrowPeddle.gameObject.activeSelf)
            {
                SurroundWithArrowPeddle.gameObject.SetActive(false);
                Holder.gameObject.SetActive(true);    
            }
            else
            {
                _canvas.enabled = true;
                _canvasGroup.DOFade(1, 0.2f);  
            }
            
            // The wait starts alongside the fade-in. With duration 3, the tip is fully visible
            // from 0.2 s to 3 s and gone by 3.2 s.
            _delayedCall = DOVirtual.DelayedCall(duration,
                () =>
                {
                    _fadeDown = _canvasGroup.DOFade(0, 0.2f).OnComplete(() =>
                    {
                        _canvas.enabled = false;
                        Holder.DOMove(_startPos, 0);
                    });
                });
        }

        public void KillPopUp()
        {
            // This does nothing when no tip is visible.
            if (!_canvas.enabled) { return; }
            _delayedCall.Kill();
            _fadeDown.Kill();
            
            // It ends the same way as Display's timer: the canvas is disabled and the holder
            // returns to its start position.
            _fadeDown = _canvasGroup.DOFade(0, 0.2f).OnComplete(() =>
            {
                _canvas.enabled = false;
                Holder.DOMove(_startPos, 0);
            });
        }
    }
}
