/*
 * Runs the two picture-in-picture monitors, ramp and stack, and their cameras, reacting to presses
 * raised through PiPWindow.OnButtonPress. Init uses the tutorial stage to decide which monitors
 * and cameras start on, and Dispose fades everything out and switches it all off. A press on a
 * window not showing the car turns on the player camera, moves the main camera to the ramp or
 * crash view and raises OnPanToRampSection. A press on a window already showing the car returns to
 * the player start camera. During tutorial stages 2 and 3, presses also hide monitors and schedule
 * delayed tips, and the stage 3 sequence marks the tutorial as seen.
 */
using DG.Tweening;
using Script.GamePlay.Ramp;
using UnityEngine;
using UnityEngine.UI;

namespace Script.GamePlay.HUD
{
  public class PiPHandler : MonoBehaviour
  {
    public  RenderTexture     RampRT;
    public  RenderTexture     StackRT;
    public  RenderTexture     CarRT;
    public  PiPWindow         RampMonitor;
    public  PiPWindow         StackMonitor;
    public  UnityEngine.Camera CameraRamp;
    public  UnityEngine.Camera CameraStack;
    public  UnityEngine.Camera CameraPlayer;
    public  GameObject        RampTutorialText;
    public  GameObject        StackTutorialText;
    public  Button            GarageButton;
    /// <summary>
    /// Tutorial flags set by Init; they decide which monitors a press hides or restores.
    /// </summary>
    private bool              _isTutorialStep2;
    private bool              _isTutorialStep3;
    private Canvas            _canvas;
    private CanvasGroup       _canvasGroup;
    public  RampUIHandler     RampUiHandler;

    private void Awake()
    {
      _canvas      = GetComponent<Canvas>();
      _canvasGroup = GetComponent<CanvasGroup>();
      _canvas.enabled = false;
      GarageButton.gameObject.SetActive(false);
    }
    
    // === events === //
    // pip buttons pressed
    private void OnEnable()
    { PiPWindow.OnButtonPress += OnWindowButtonPressed; }
    // pip buttons pressed
    private void OnDisable()
    { PiPWindow.OnButtonPress -= OnWindowButtonPressed; }
    
    public void Init()
    {
      // When the tutorial is already seen, the flags are not recomputed and keep their current
      // values.
      if (!DataManager.Data.TutorialSeen)
      {
        if (DataManager.Data.CurrentTutorialStage == DataManager.TutorialStages.None)
        {
          _canvas.enabled = false;
          return;
        }
        
        _isTutorialStep2 = DataManager.Data.CurrentTutorialStage == DataManager.TutorialStages.Level2;
        _isTutorialStep3 = DataManager.Data.CurrentTutorialStage == DataManager.TutorialStages.Level3;
        // Stage 3 handling applies only on level 3; on any other level the flag is dropped even in
        // stage Level3.
        if (DataManager.Data.Level != 3) _isTutorialStep3 = false;
      }
      
      RampMonitor.gameObject.SetActive(true);
      StackMonitor.gameObject.SetActive(true);
      RampMonitor.SetButtonState(true);
      StackMonitor.SetButtonState(true);
      GarageButton.gameObject.SetActive(DataManager.Data.CanViewGarage);
      
      // In either tutorial step the ramp monitor and camera stay off, leaving only the stack
      // monitor with its tutorial text.
      if (!_isTutorialStep2 && !_isTutorialStep3)
      {
        RampMonitor.Show();
        CameraRamp.gameObject.SetActive(true);
      }
      else
      {
        CameraRamp.gameObject.SetActive(false);
      }

      RampTutorialText .SetActive(false);
      StackTutorialText.SetActive(_isTutorialStep2 || _isTutorialStep3);
      CameraStack      .gameObject.SetActive(true);
      StackMonitor     .Show();
      _canvas.enabled = true;
      _canvasGroup.DOFade(1, 0.2f);
    }
    /// <summary>
    /// Moves the stage to Level3 and makes the stack window show the car feed, with the stack and
    /// player cameras on.
    /// </summary>
    public void TutorialPhase2Complete()
    {
      _isTutorialStep2                             =  false;
      DataManager.Data.CurrentTutorialStage = DataManager.TutorialStages.Level3;
      StackMonitor.ShowCar();
      CameraStack.gameObject .SetActive(true );
      CameraPlayer.gameObject.SetActive(true );
    }

    /// <summary>
    /// The monitors and cameras are switched off only after the 0.2 s fade completes.
    /// </summary>
    public void Dispose()
    {
      _canvasGroup.DOFade(0, 0.2f).OnComplete(TunrOffEverything);
    }
    private void TunrOffEverything()
    {
      _canvas.enabled = false;
      RampMonitor .gameObject.SetActive(false);
      StackMonitor.gameObject.SetActive(false);
      CameraRamp  .gameObject.SetActive(false);
      CameraStack .gameObject.SetActive(false);
      CameraPlayer.gameObject.SetActive(false);
    }
    
    // === event === //
    // when any window is clicked
    private void OnWindowButtonPressed(PiPWindow.WindowType typeOfWindow, bool IsShowingCar)
    {
      // Pressing a window that shows the car returns play to the start. If the ramp monitor is
      // hidden, it comes back after 2 s, with every window reset to its own feed.
      if (IsShowingCar)
      {
        CameraPlayer.gameObject.SetActive(false);
        OnPanToRampSection?.Invoke(false);
        GameController.Instance.CameraHandler.ChangeToPlayerStartCam();
        
        if (RampMonitor.IsVisible) return;
        DOVirtual.DelayedCall(2, () =>
                              {
                                CameraRamp.gameObject.SetActive(true);
                                OnResetPiPTexture?.Invoke();
                                RampTutorialText.SetActive(false);
                                RampMonitor.Show();
                                StackMonitor.Show();
                              });
        return;
      }
      
      // The player camera runs whenever a window has just switched to the car feed, which
      // PiPWindow does on this same event.
      CameraPlayer.gameObject.SetActive(true);

      if (typeOfWindow == PiPWindow.WindowType.Ramp)
      {
        GameController.Instance.CameraHandler.ChangeToRampCam();
        if (_isTutorialStep2) handleTutorialDisplays2();
      }
      else
      {
        GameController.Instance.CameraHandler.ChangeToCrashCam();
        if      (_isTutorialStep2) handleTutorialDisplays1();
        else if (_isTutorialStep3) handleTutorial3Displays1();
      }

      OnPanToRampSection?.Invoke(typeOfWindow == PiPWindow.WindowType.Ramp);
    }

    /// <summary>
    /// Stage 2 stack press: the stack monitor goes, a bottom tip appears at 2.5 s, and the ramp
    /// monitor and camera return at 6 s.
    /// </summary>
    private void handleTutorialDisplays1()
    {
      StackMonitor.Hide();
      StackTutorialText.SetActive(false);
      DOVirtual.DelayedCall(2.5f, () =>
                                  {
                                    GameController.Instance.TutorialTextBoxHandler.
                                      PositionAtBottom(TutorialTextEnum.AimAtTheTop, 3);
                                  });
      DOVirtual.DelayedCall(6, () =>
                               {
                                 RampTutorialText.SetActive(true);
                                 RampMonitor.Show();
                                 CameraRamp.gameObject.SetActive(true);
                               });
    }

    private void handleTutorialDisplays2()
    {
      RampTutorialText.SetActive(false);
      RampMonitor     .Hide();
      CameraRamp      .gameObject.SetActive(false);
    }

    /// <summary>
    /// Stage 3 stack press: after the arrow tip at 2.5 s, both monitors return at 6 s and the
    /// tutorial is recorded as finished.
    /// </summary>
    private void handleTutorial3Displays1()
    {
      StackMonitor.Hide();
      StackTutorialText.SetActive(false);
      
      DOVirtual.DelayedCall(2.5f, () =>
                                  {
                                    GameController.Instance.TutorialTextBoxHandler.DisplaySurroundWithArrowStarCar();
                                  });
      DOVirtual.DelayedCall(6, () =>
                               {
                                 StackMonitor.Show();
                                 RampMonitor .Show();
                                 CameraRamp  .gameObject.SetActive(true);
                                 DataManager.Data.CurrentTutorialStage = DataManager.TutorialStages.None;
                                 DataManager.Data.TutorialSeen         = true;
                                 _isTutorialStep3 = false;
                                 
                               });
    }

    // === events === //
    // player presses either window
    public static event PanToRampSection OnPanToRampSection;
    public delegate void PanToRampSection(bool IsOnRamp);
    // pan back to start of play
    public static event ResetPiPTexture OnResetPiPTexture;
    public delegate void ResetPiPTexture();
  }
}
