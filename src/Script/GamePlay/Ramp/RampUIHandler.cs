/*
 * Controls the ramp's hydraulic slider panel. The ramp type decides which of the three sliders are
 * shown. When a level editor exists, the type is its current ramp plus one; otherwise it is the
 * saved ramp. Each slider change is forwarded to the RampHandler and written into saved data. The
 * canvas starts hidden and fades in or out as the picture-in-picture view pans to or away from the
 * ramp section. In the Level2 tutorial stage, the first move of slider 1 closes the tutorial popup
 * and advances the tutorial after a delay.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using Script.Base;
using Script.GamePlay.Ramp;
using Script.LevelEditor;
using Script.GamePlay.HUD;
using Script.GamePlay.GameWorld;


namespace Script.GamePlay.Ramp
{
    public class RampUIHandler : MonoBehaviour
    {
        /// <summary>
        /// The ramp type sets how many sliders show: 1 shows one, 2 shows two, and rampTypeChanged
        /// shows all three for any other value.
        /// </summary>
        [HideInInspector] public int CurrentRampType = 1;

        public Slider HydraulicSlider1;
        public Slider HydraulicSlider2;
        public Slider HydraulicSlider3;

        [SerializeField, Range(0.05f, 1f)] private float _networkUpdateTimer = 0.05f;

        private Canvas _canvas;
        private CanvasGroup _canvasGroup;

        private RampHandler _rampHandler;
        private LevelEditor.LevelEditor _levelEditor;

        private bool _runningTutorial = false;

        private DataManager _dataManager;

        private void Awake()
        {
            _dataManager = Context.Instance.Get<DataManager>();

            _canvas = GetComponent<Canvas>();
            _canvasGroup = GetComponent<CanvasGroup>();

            // The panel stays invisible and disabled until OnPanToRampSection(true) fades it in.
            _canvasGroup.alpha = 0;
            _canvas.enabled = false;

            // Tutorial mode needs both an unseen tutorial and a stage of exactly Level2.
            if (!_dataManager.TutorialSeen)
            {
                _runningTutorial = _dataManager.CurrentTutorialStage == DataManager.TutorialStages.Level2;
            }
        }

        private void Start()
        {
            // These scene lookups run in Start, after every object's Awake, so the targets have
            // already initialized.
            _rampHandler = (RampHandler)FindObjectOfType(typeof(RampHandler));
            _levelEditor = (LevelEditor.LevelEditor)FindObjectOfType(typeof(LevelEditor.LevelEditor));

            if (_levelEditor != null)
            {
                // The editor's ramp value is zero-based. For example, value 0 becomes type 1,
                // which shows one slider.
                CurrentRampType = (int)_levelEditor.CurrentRamp + 1;
            } else
            {
                CurrentRampType = _dataManager.Ramp;
            }

            Init();
        }

        private void Init()
        {
            // Any type other than 1 or 2 leaves the sliders' active state as it was set in the
            // scene.
            if (CurrentRampType == 1)
            {
                HydraulicSlider1.gameObject.SetActive(true);
                HydraulicSlider2.gameObject.SetActive(false);
                HydraulicSlider3.gameObject.SetActive(false);
            } else if (CurrentRampType == 2)
            {
                HydraulicSlider1.gameObject.SetActive(true);
                HydraulicSlider2.gameObject.SetActive(true);
                HydraulicSlider3.gameObject.SetActive(false);
            }            
        }

        private void OnEnable()
        {
            PiPHandler.OnPanToRampSection += OnPanToRampSection;
            LevelPlotter.OnRampTypeChanged += rampTypeChanged;
        }

        private void OnDisable()
        {
            PiPHandler.OnPanToRampSection -= OnPanToRampSection;
            LevelPlotter.OnRampTypeChanged -= rampTypeChanged;
        }

        /// <summary>
        /// This handler is raised by LevelPlotter. Unlike Init, it never changes slider 1's active
        /// state.
        /// </summary>
        private void rampTypeChanged(int rampType)
        {
            CurrentRampType = rampType;
            if (CurrentRampType == 1)
            {
                HydraulicSlider2.gameObject.SetActive(false);
                HydraulicSlider3.gameObject.SetActive(false);
            } else if (CurrentRampType == 2)
            {
                HydraulicSlider2.gameObject.SetActive(true);
                HydraulicSlider3.gameObject.SetActive(false);
            } else
            {
                HydraulicSlider2.gameObject.SetActive(true);
                HydraulicSlider3.gameObject.SetActive(true);
            }
        }

        public void OnHydraulicSlider1Changed()
        {
            OnSliderValueChanged(HydraulicSlider1.value, 1);
            // The value reaches the ramp before it is saved. Hidden sliders can still be pushed
            // this way through InternalSliderCall.
            DataManager.Data.HydraulicSlider1 = HydraulicSlider1.value;

            // Clearing the flag makes only the first slider-1 change end the tutorial step. The
            // next tutorial phase starts 2.5 s later.
            if (_runningTutorial)
            {
                _runningTutorial = false;
                GameController.Instance.TutorialTextBoxHandler.KillPopUp();
                DOVirtual.DelayedCall(2.5f, () => {
                    GameController.Instance.PiPHandler.TutorialPhase2Complete();
                });
            }
        }
        public void OnHydraulicSlider2Changed()
        {
            OnSliderValueChanged(HydraulicSlider2.value, 2);
            DataManager.Data.HydraulicSlider2 = HydraulicSlider2.value;
        }
        public void OnHydraulicSlider3Changed()
        {
            OnSliderValueChanged(HydraulicSlider3.value, 3);
            DataManager.Data.HydraulicSlider3 = HydraulicSlider3.value;
        }

        private void OnSliderValueChanged(float value, int slider)
        {
            _rampHandler.OnHydraulicSliderChanged(value, slider);
        }

        public void InternalSliderCall()
        {
            // This replays all three stored slider values into the ramp and saved data, with
            // slider 1 last, so its tutorial check runs after the others.
            OnHydraulicSlider3Changed();
            OnHydraulicSlider2Changed();
            OnHydraulicSlider1Changed();
        }


        private void OnPanToRampSection(bool IsOnRamp)
        {
            if (IsOnRamp)
            {
                _canvas.enabled = true;
                // The fade-in waits 2 s and then lasts 0.2 s, ending at 2.2 s. The tutorial arrow
                // appears at 2.5 s, after the panel is fully visible.
                _canvasGroup.DOFade(1f, 0.2f).SetDelay(2f);

                if (_runningTutorial)
                {
                    DOVirtual.DelayedCall(2.5f, () => {
                        GameController.Instance.TutorialTextBoxHandler.DisplaySurroundWithArrow();
                    });                    
                }
            } else
            {
                // The canvas is disabled only once the 0.1 s fade-out completes, so the panel
                // fades instead of vanishing at once.
                _canvasGroup.DOFade(0f, 0.1f).OnComplete(()=> 
                {
                    _canvas.enabled = false;

                });
            }
        }
    }
}
