/*
 * Drives the Cinemachine cameras and screen effects for a run. Three virtual cameras are switched
 * by priority, and the one set to 15 wins over those at 10. DOTween animates the crash-camera
 * zoom, framing look-ahead, lens size and post effects. Awake caches the framing transposer and
 * effect components and disables the effects. Init resets per-run state and scripts a camera
 * sequence on the first tutorial level. The player's wheel-spin event starts a zoom-out, and
 * Update keeps the far 3D camera's field of view matched to the orthographic main camera.
 */
using Script.GamePlay.Player;
using DG.Tweening;
using Script.GamePlay.HUD;
using Script.GamePlay;

using UnityEngine;

using Cinemachine;
using Sirenix.OdinInspector;

namespace Script.GamePlay.Camera
{
    public class CameraHandler : MonoBehaviour
    {
        public UnityEngine.Camera MainCamera;
        public UnityEngine.Camera Camera3DFar;
        
        public CinemachineBrain vCamBrain;
        public CinemachineVirtualCamera vcam;
        public CinemachineVirtualCamera vcam_crashZone;
        public CinemachineVirtualCamera vcam_Ramp;
        
        CameraFilterPack_Blur_Radial_Fast _blur;
        CameraFilterPack_FX_EarthQuake _screenShake;
        CameraFilterPack_Color_BrightContrastSaturation _brightContrastSaturation;
        CameraFilterPack_Drawing_Manga_FlashWhite _mangaFlash;
        CinemachineFramingTransposer _vcamTransposer;

        /// <summary>
        /// _ignoreCrashZoomTween makes zoomIntoCrash discard tween values; _ignoreLookAheadTween
        /// stops NitroTriggered from starting look-ahead tweens after RemoveLookAhead has run.
        /// </summary>
        private bool _ignoreCrashZoomTween = false;
        private bool _ignoreLookAheadTween = false;
        /// <summary>
        /// The look-ahead time each nitro tween climbs back to; Init sets it to 0.48 and
        /// RemoveLookAhead sets it to 0.
        /// </summary>
        private float _targetLookAhead = 0f;
        private Tween _lookAheadTween;
        private Tween _crashZoomTween;

        /// <summary>
        /// Orthographic sizes for the player cam: the start size, and the size reached by the
        /// wheel-spin zoom-out over _FOVDuration seconds.
        /// </summary>
        [SerializeField] private float _defaultFOV = 10f;
        [SerializeField] private float _targetFOV = 15f;
        [SerializeField] private float _FOVDuration = 5f;
        /// <summary>
        /// Screen Y framing read in Awake; the zoom-out tweens it to 0.83 over _CameraYDuration
        /// seconds.
        /// </summary>
        private float _defaultCameraY;
        private float _targetCameraY = 0.83f;
        [SerializeField] private float _CameraYDuration = 3f;

        private void Awake() {

            _vcamTransposer = vcam.GetCinemachineComponent<CinemachineFramingTransposer>();
            // Read before any tween touches m_ScreenY, so it holds the configured value.
            _defaultCameraY = _vcamTransposer.m_ScreenY;

            _blur = GetComponent<CameraFilterPack_Blur_Radial_Fast>();
            _blur.enabled = false;

            _screenShake = GetComponent<CameraFilterPack_FX_EarthQuake>();
            _screenShake.enabled = false;

            _brightContrastSaturation = GetComponent<CameraFilterPack_Color_BrightContrastSaturation>();
            _brightContrastSaturation.enabled = false;

            _mangaFlash = GetComponent<CameraFilterPack_Drawing_Manga_FlashWhite>();

            // The manga flash may be absent; DisplayManga returns early in that case.
            if (_mangaFlash != null)
            {
                _mangaFlash.enabled = false;
            }
        }
        private void OnEnable()
        {
            // Subscribed only while enabled, so a disabled handler never starts the zoom-out.
            Player.Player.OnPlayerWheelSpinComplete += startZoomOut;
        }
        private void OnDisable()
        {
            Player.Player.OnPlayerWheelSpinComplete -= startZoomOut;
        }

        public void Init()
        {
            // Both flags are cleared, then ResetCrashCam sets the crash flag again; it stays set
            // until ZoomCrashCam clears it.
            _ignoreCrashZoomTween = false;
            _ignoreLookAheadTween = false;
            
            ResetCrashCam();

            _targetLookAhead = 0.48f;
            _vcamTransposer.m_LookaheadTime = _targetLookAhead;

#region Tutorial First Levle
            // The sequence starts on the crash cam and shows the welcome text after 0.2 s. After 2
            // s it blends to the player cam over a 5 s default blend. Five seconds later the blend
            // goes back to 2 s and the HUD is told the first tutorial part is done. The true
            // arguments make these delays ignore Time.timeScale.
            if (DataManager.Data.TutorialSeen == false && DataManager.Data.CurrentTutorialStage == DataManager.TutorialStages.Level1)
            {
                ChangeToCrashCam();

                DOVirtual.DelayedCall(0.2f, () =>
                {
                    GameController.Instance.TutorialTextBoxHandler.Display(TutorialTextEnum.Welcome, 5.5f);
                }, true);
                Debug.Log("Tutorial 1");

                vCamBrain.m_DefaultBlend.m_Time = 5f;
                DOVirtual.DelayedCall(2f, ChangeToPlayerStartCam, true)
                    .OnComplete(()=>
                {
                    DOVirtual.DelayedCall(5f, () =>
                    {
                        vCamBrain.m_DefaultBlend.m_Time = 2f;

                        Debug.Log("Tutorial 2");
                        GameController.Instance.HUD.Tutorial1Part1Complete();

                    }, true);
                });

            }
#endregion
        }
        
        private void Update() 
        {
            // Recomputed every frame, so the far perspective camera follows any orthographic size
            // change from the tweens.
            Camera3DFar.fieldOfView = GetFieldOfView();
        }

        #region VCAM
        /// <summary>
        /// SetVCam and Lense. 
        /// </summary>
        public void SetVCamFollowTransform(Transform target) 
        {
            vcam.Follow = target;
            // A new target starts at the unzoomed size, in case an earlier zoom-out left the lens
            // enlarged.
            vcam.m_Lens.OrthographicSize = _defaultFOV;
            ChangeToPlayerStartCam();
        }
        
        /// <summary>
        /// Set the Player cam.
        /// </summary>
        public void ChangeToPlayerStartCam() 
        {
            vcam_crashZone.Priority = 10;
            vcam_Ramp.Priority = 10;
            vcam.Priority = 15;
        }
        
        /// <summary>
        /// Set the crash Cam.
        /// </summary>
        public void ChangeToCrashCam() 
        {
            vcam_crashZone.Priority = 15;
            vcam_Ramp.Priority = 10;
            vcam.Priority = 10;
        }

        /// <summary>
        /// Zoom crash Cam.
        /// Change Size and Lense
        /// </summary>
        public void ZoomCrashCam() 
        {
            // Adds light noise shake on the crash cam; ResetCrashCam sets both gains back to 0.
            vcam_crashZone.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain = 0.3f;
            vcam_crashZone.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_FrequencyGain = 0.2f;

            _ignoreCrashZoomTween = false;

            // After a 2 s delay, the size goes from 15 to 10 over 10 s, and zoomIntoCrash applies
            // each value.
            _crashZoomTween = DOVirtual.Float(15f, 10f, 10f, zoomIntoCrash).SetDelay(2f);
        }
        private void zoomIntoCrash(float value) {
            
            // Values that arrive after ResetCrashCam has set the flag are dropped.
            if (_ignoreCrashZoomTween) {
                return;
            }

            vcam_crashZone.m_Lens.OrthographicSize = value;
        }
        
        /// <summary>
        /// Reset CrashCam
        /// </summary>
        public void ResetCrashCam() {

            _ignoreCrashZoomTween = true;//stop tween later zoom
            _crashZoomTween.Kill();

            // 15 matches the start value of ZoomCrashCam's tween, so a later zoom begins without a
            // jump.
            vcam_crashZone.m_Lens.OrthographicSize = 15f;
            vcam_crashZone.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain = 0f;
            vcam_crashZone.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_FrequencyGain = 0f;
        }
        
        /// <summary>
        /// Change to ramp cam.
        /// </summary>
        public void ChangeToRampCam() 
        {
            vcam_Ramp.Priority = 15;
            vcam_crashZone.Priority = 10;
            vcam.Priority = 10;
        }
        
        
        #endregion

        #region Nitro Effect Method
        public void NitroTriggered() {
            TriggerBlur();
            TriggerBrightness();

            // Each nitro drops look-ahead to 0 and, after 1 s, tweens it back to _targetLookAhead
            // over 4 s (0 to 0.48 after Init). This is skipped once RemoveLookAhead has run.
            if (_ignoreLookAheadTween == false) {        
                _vcamTransposer.m_LookaheadTime = 0f;
                _lookAheadTween = DOVirtual.Float(0f, _targetLookAhead, 4f, updateLookAheadValue).SetDelay(1f);
            }
        }

        public void RemoveLookAhead() {
            _ignoreLookAheadTween = true;
            _targetLookAhead = 0f;

            // Stops the rising nitro tween, then eases from the current look-ahead to 0 in 0.3 s.
            _lookAheadTween.Kill();
            DOVirtual.Float(_vcamTransposer.m_LookaheadTime, 0f, 0.3f, updateLookAheadValue);
        }

        private void updateLookAheadValue(float value) {
            _vcamTransposer.m_LookaheadTime = value;
        }

        public void DisplayManga(float x, float y)
        {
            if (_mangaFlash == null)
            {
                return;
            }
            // x and y set where the flash is drawn; its intensity then fades from 0.54 to 0 in 0.4
            // s, and the effect is switched off.
            _mangaFlash.PosX = x;
            _mangaFlash.PosY = y;
            _mangaFlash.enabled = true;
            
            DOVirtual.Float(0.54f, 0f, 0.4f, updatMangaFlash)
                .OnComplete(() =>
                {
                    _mangaFlash.enabled = false;
                });
        }
        
        private void updatMangaFlash(float value)
        {
            _mangaFlash.Intensity = value;
        }

        public void TriggerBlur()
        {   
            if (_blur == null)
            {
                return;
            }

            // While an earlier blur is still fading, a new trigger is ignored instead of
            // restarted.
            if (_blur.enabled)
            {
                return;
            }

            _blur.enabled = true;
            
            // Intensity fades from 0.125 to 0 over 0.75 s; disabling the effect on completion lets
            // the next trigger run.
            DOVirtual.Float(0.125f, 0f, 0.75f, updateBlurValue)
                .OnComplete(() =>
                {
                    _blur.enabled = false;
                });
        }

        private void updateBlurValue(float value)
        {
            _blur.Intensity = value;
        }

        public void TriggerScreenShake()
        {   
            if (_screenShake == null)
            {
                return;
            }

            // Same one-at-a-time rule as the blur: shake speed goes from 20 to 0 over 0.8 s, then
            // the effect turns off.
            if (_screenShake.enabled)
            {
                return;
            }

            _screenShake.enabled = true;
            
            DOVirtual.Float(20f, 0f, 0.8f, updateShakeValue)
                .OnComplete(() =>
                {
                    _screenShake.enabled = false;
                });
        }

        private void updateShakeValue(float value)
        {
            _screenShake.Speed = value;
        }

        public void TriggerBrightness()
        {   
            if (_brightContrastSaturation == null)
            {
                return;
            }

            if (_brightContrastSaturation.enabled)
            {
                return;
            }
            _brightContrastSaturation.enabled = true;
            
            // Brightness goes from 1.8 to 1 over 0.3 s before the effect is switched off.
            DOVirtual.Float(1.8f, 1f, 0.3f, updatBrightnessValue)
                .OnComplete(() =>
                {
                    _brightContrastSaturation.enabled = false;
                });
        }

        private void updatBrightnessValue(float value)
        {
            _brightContrastSaturation.Brightness = value;
        }

        private void startZoomOut()
        {
            // Both tweens start together; with the field initializers, the size goes from 10 to 15
            // over 5 s and screen Y moves to 0.83 over 3 s.
            DOVirtual.Float(_defaultFOV, _targetFOV, _FOVDuration, updateFOV);
            DOVirtual.Float(_defaultCameraY, _targetCameraY, _CameraYDuration, updateCameraYPos);
        }

        private void updateFOV(float value)
        {
            vcam.m_Lens.OrthographicSize = value;
        }

        private void updateCameraYPos(float value)
        {
            _vcamTransposer.m_ScreenY = value;
        }

        private float GetFieldOfView()
        {
            // The orthographic half-height is the opposite side and the camera's z distance the
            // adjacent one. Their angle, doubled, is the perspective FOV that frames the same
            // height at that distance, and the result is then scaled by 0.1. For example, size 10
            // at z = -10 gives atan(1) = 45°, doubled to 90°, times 0.1 = 9°.
            float opposite = MainCamera.orthographicSize;
            float adjacent = Mathf.Abs(MainCamera.transform.position.z);

            return Mathf.Atan(opposite / adjacent) * Mathf.Rad2Deg * 2 * 0.1f; 
        }
        #endregion
    }
}
