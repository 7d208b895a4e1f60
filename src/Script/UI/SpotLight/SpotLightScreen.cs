/*
 * Runs the spotlight roulette for a newly unlocked star car. It builds one icon per skin from the
 * sprite references and waits one second. It then flashes a highlight across the icons, slowing
 * down as it goes, and stops on one skin. A skin not yet unlocked is unlocked and shown in the
 * spotlight popup. A skin already unlocked first offers one rewarded-ad respin, then the scrap
 * popup. Either popup ends by calling Dispose, which raises a static event and unloads this scene.
 */
using System.Collections;
using DG.Tweening;
using Script.UI.Ads;
using Script.UI.Garage;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Script.UI.SpotLight
{
    public class SpotLightScreen : MonoBehaviour
    {
        public delegate void SpotLightScreenDisposed();
        /// <summary>
        /// Raised half a second into Dispose, just before the scene unload is requested.
        /// </summary>
        public static event SpotLightScreenDisposed OnSpotLightScreenDisposed;
        
        
        public GameObject Camera;
        public SpotLightVehicleIcon[] SpotLightVehicles;
        public SpotLightPopUp SpotLightPopUp;
        public ScrapPopUp ScrapPopUp;
        public AudioSource Click1SFX;
        public AudioSource Click2SFX;
        public AudioSource UnlockedSFX;

        private AudioSource _currentClick;

        private Vehicles _unlockedVehicleType;

        private int _currentOffset = 0;
        private int _numberOfVehicles;
        private float _delay;
        private int _spotLightCnt;
        private bool _hasHadRespin;

        [SerializeField] private GarageSpriteReferences _spriteReferences;


        void Awake()
        {
            // The scene's own camera is enabled only when it is the only loaded scene. When it is
            // loaded alongside another scene, that scene's view is used instead.
            Camera.SetActive(SceneManager.sceneCount == 1);
        }

        void Start()
        {
            _unlockedVehicleType = DataManager.Data.NewlyUnlockedStarCar;

            _currentClick = Click1SFX;

            _numberOfVehicles = _spriteReferences.GetNumberOfVehicleSkins(_unlockedVehicleType) ;

            int i = -1;
            // After this loop, i equals the skin count. The slots from that index up to index 3
            // are then hidden.
            while (++i != _numberOfVehicles)
            {
                SpotLightVehicleIcon icon = SpotLightVehicles[i];
                Sprite vehicle = _spriteReferences.GetVehicleImage(_unlockedVehicleType, i);
                Sprite outline = _spriteReferences.GetOutline(_unlockedVehicleType, i);
                icon.Init(vehicle, outline);
                icon.IsUnlockedAlready(DataManager.Data.OwnedVehicles.IsUnlocked(_unlockedVehicleType, i));
            }

            _hasHadRespin = false;
            // Watching the ad restarts the roulette. Skipping it goes straight to
            // sequenceComplete, and because _hasHadRespin is already true by then, the scrap popup
            // is shown.
            RewardRespinAdPopUpHandler.OnRewardAdViewed += respin;
            RewardRespinAdPopUpHandler.OnRewardAdSkipped += sequenceComplete;

            if (i < 4)
            {
                for (; i != 4; ++i)
                {
                    SpotLightVehicles[i].gameObject.SetActive(false);
                }
            }

            DOVirtual.DelayedCall(1f, startSpotlightSequence);
        }

        void OnDestroy()
        {
            // The ad events are static, so they are unsubscribed here to stop them calling into a
            // destroyed screen.
            RewardRespinAdPopUpHandler.OnRewardAdViewed -= respin;
            RewardRespinAdPopUpHandler.OnRewardAdSkipped -= sequenceComplete;
        }

        private void respin()
        {
            DOVirtual.DelayedCall(1f,startSpotlightSequence);
        }
        
        
        public void Dispose()
        {
            CoverAllCanvas.Instance.FadeUp();

            if (Script.GamePlay.Audio.MusicPlayer.Instance != null)
            {
                Script.GamePlay.Audio.MusicPlayer.Instance.FadeDown(0.7f);
            }
            
            // The event and the unload wait 0.5 s, so the cover fade and the music fade can play
            // first.
            DOVirtual.DelayedCall(0.5f, () =>
            {
                OnSpotLightScreenDisposed?.Invoke();
                    
                SceneManager.UnloadSceneAsync("SpotLightScreen");
            });
        }

        private void startSpotlightSequence()
        {
            // An integer range, so the highlight makes 11 to 15 steps.
            _spotLightCnt = Random.Range(11, 16);
            // When this car's first skin is still locked, the roulette is fixed at 13 steps and
            // the respin counts as used. With four skins the steps select offsets 0,1,2,3
            // repeatedly, and the 13th step lands back on skin 0.
            if (_unlockedVehicleType == Vehicles.Dumb_V && !DataManager.Data.OwnedVehicles.IsUnlocked(_unlockedVehicleType, 0))
            {
                _spotLightCnt = 13;
                _hasHadRespin = true;
            }

            _currentOffset = 0;
            _delay = 0.01f;
            StartCoroutine(flashSequence());
        }


        private void sequenceComplete()
        {
            // _currentOffset here is the skin the flashing stopped on.
            if (DataManager.Data.OwnedVehicles.IsUnlocked(_unlockedVehicleType, _currentOffset)) 
            {
                //already owened the car
                if (!_hasHadRespin)
                {
                    _hasHadRespin = true;
                    RewardRespinAdPopUpHandler.Instance.DisplayAdPopUp();
                    return;
                }
                ScrapPopUp.Display(_unlockedVehicleType, _currentOffset);
            }
            else
            {
                DataManager.Data.OwnedVehicles.UnlockVehicle(_unlockedVehicleType , _currentOffset);
                SpotLightPopUp.Display(_unlockedVehicleType, _currentOffset);
                UnlockedSFX.Play();
                AnalyticsHandler.Instance.Log("VehicleUnlocked", _unlockedVehicleType.ToString(),
                    _currentOffset.ToString());   
            }
        }

        private IEnumerator flashSequence()
        {
            // The loop runs once per count value: a count of 13 gives 13 highlight steps.
            while (--_spotLightCnt > -1)
            {
                yield return new WaitForSeconds(_delay);
                // The previous icon wraps around, so at offset 0 the last icon is deselected.
                int previousOffset = _currentOffset - 1;
                if (previousOffset < 0)
                    previousOffset = _numberOfVehicles - 1;

                SpotLightVehicles[previousOffset].Deselected();
                SpotLightVehicles[_currentOffset].SetAsSelected();

                _currentClick.Play();
                if (_currentClick == Click1SFX)
                    _currentClick = Click2SFX;
                else
                    _currentClick = Click1SFX;

                // Each step waits 0.04 s longer than the one before. Thirteen steps take 13 × 0.01
                // + 0.04 × 78 = 3.25 s in total.
                _delay += 0.04f;
                if (++_currentOffset == _numberOfVehicles)
                    _currentOffset = 0;
            }

            // The offset was advanced past the last selected icon, so it is stepped back, with
            // wrap-around, to the icon still highlighted.
            if (--_currentOffset < 0)
                _currentOffset = _numberOfVehicles - 1;

            yield return new WaitForSeconds(1f);
            sequenceComplete();
        }
    }
}
