/*
 * Drives a 2D car built from wheel joints through a mode machine that Simulate advances once per
 * physics step. While Waiting the pedal only revs the engine, while Moving it drives and tracks
 * distance, and after LeavingRamp it tracks rotations, height and jump distance. VehicleSetUp must
 * run after Start and before Init or Restart, because InitVehicle caches the chassis, joints,
 * motors, audio sources and damage thresholds they read. PlayerStartDriving starts a countdown
 * that compares Revs with the vehicle's rev target and grants a torque boost, a wheel slip with a
 * power penalty, or neither. After launch, chassis impacts add up to remove doors, swap in damaged
 * sprites and set the car alight, and static events announce these moments.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Script.Base;
using Script.GamePlay.StackCars;
using Script.GamePlay.Camera;
using Script.GamePlay.GameWorld;
using Script.GamePlay.PFX;
using Script.GamePlay.HUD;
using DG.Tweening;
using Script.Data;
namespace Script.GamePlay.Player
{
    public class Player : MonoBehaviour
    {
        public delegate void PlayerAccelerating();

        /// <summary>
        /// Raised when the countdown ends and the car is released. On an over-revved start it is
        /// raised again after the extra slip delay.
        /// </summary>
        public static event PlayerAccelerating OnPlayerAccelerating;

        public delegate void PlayerWheelSpinComplete();

        /// <summary>
        /// Raised from ApplyDrive on the step that the start wheel-spin timer runs out.
        /// </summary>
        public static event PlayerWheelSpinComplete OnPlayerWheelSpinComplete;

        public delegate void PlayerOnRamp();

        /// <summary>
        /// Raised by LaunchedOffRamp as the mode switches to LeavingRamp.
        /// </summary>
        public static event PlayerOnRamp OnPlayerOnRamp;

        public delegate void BonusEarned(string bonusName, int amount);

        /// <summary>
        /// Raised by TriggerSmallExplosion with an amount of 1. The TNT path shows the same bonus
        /// text but never raises this event.
        /// </summary>
        public static event BonusEarned OnBonusEarned;

        public AudioSource SkidSFX;
        public Transform PlayerCar;
        private Vector2 _defaultPlayerCarPosition;
        [HideInInspector]
        public Transform Chassis;

        private VehicleReferences _vehicleReference;
        private VehicleSpriteReferences _spriteReferences;
        /// <summary>
        /// CurrentSpeed multiplies the velocity magnitude by this. For example, 20 units per second
        /// reads about 44.7 in MPH mode or 72 in KPH mode. Start picks the constant from
        /// _speedDisplayType.
        /// </summary>
        private float _speedMultipier = MPH;
        private const float MPH = 2.2369363f;
        private const float KPH = 3.6f;

        public int CurrentSkin;

        /// <summary>
        /// True once the highest chassis y exceeds 70. That y is seeded in ResetCurrentValues and
        /// raised only by TrackHeight during flight.
        /// </summary>
        public bool Reached250Feet
        {
            get { return _highestHeight > 70; }
        }

        /// <summary>
        /// True once _traveledDistance exceeds 250. That value is the x offset from the start point
        /// and is updated only while LeavingRamp.
        /// </summary>
        public bool Driven500Feet
        {
            get { return _traveledDistance > 250; }
        }

        /// <summary>
        /// Looked up from the style data for the vehicle type and skin in InitVehicle.
        /// </summary>
        public float StyleBonus
        {
            get { return _styleBonus; }
        }

        public bool DrivenBefore
        {
            get { return _drivenBefore; }
        }

        /// <summary>
        /// The chassis sprite tweens to this grey over 5 seconds after an explosion or TNT.
        /// </summary>
        private Color _burntColour = new Color(0.3f, 0.3f, 0.3f, 1);
        private Transform _vehicleTransform;

        /// <summary>
        /// Set when a collision after launch is with an object tagged Ground. Cleared in
        /// ResetCurrentValues.
        /// </summary>
        [HideInInspector] public bool TouchedTheGround;

        /// <summary>
        /// Holds the last chassis z angle that TrackRotations saw. A value of 0 means no sample
        /// yet, so the first sample after launch seeds it instead of being counted as a turn.
        /// </summary>
        private float _lastRotationPoint;
        /// <summary>
        /// Signed sum of the angle steps in degrees, so turns in one direction add and turns the
        /// other way subtract.
        /// </summary>
        private float _totalRotations;
        /// <summary>
        /// Holds the whole positive turns reached. It is updated only when that count is above 0
        /// and has changed.
        /// </summary>
        public int FinalRotations;
        private int _currentRotationCount;
        /// <summary>
        /// Copied from FinalRotations when DestructionComplete is called.
        /// </summary>
        public int ReallyFinalRotations;
        private float _highestHeight;
        /// <summary>
        /// Limits the Rocket Man text to once per run. Only Restart clears it; ResetCurrentValues
        /// leaves it alone.
        /// </summary>
        private bool _highestHeightBonusSent;
        /// <summary>
        /// The chassis x recorded in PlayerStartDriving. Both driving distance and jump distance
        /// are measured from it.
        /// </summary>
        private float _startDistance;
        private float _traveledDistance;

        private float _traveledDrivingDistance;
        private float _styleBonus;
        private bool _drivenBefore;
        /// <summary>
        /// Seeded from the saved stat in Init. It rises while the pedal is down in Moving and is
        /// saved on launch if it beats the stored record.
        /// </summary>
        private float _highestSpeed;

        /// <summary>
        /// Detaches and reattaches OnChassisCollision around the reset, so this call adds no extra
        /// subscription. It ends in Waiting, ready for revving.
        /// </summary>
        public void Restart()
        {
            ChassisCollider.OnChassisCollision -= OnChassisCollision;

            CurrentMode = Mode.PlayerSelecting;
            _highestHeightBonusSent = false;
            _gameController.VehicleSetUp.Restart();
            PerfectStartSurround.SetActive(false);
            // Hides the perfect-start effect and moves it aside. StartCounting shows it again only
            // on a perfect start.
            PerfectStartSurround.transform.localPosition = new Vector3(-1200,0,0);
            Revs = 0;
            ResetCurrentValues();
            ChassisCollider.OnChassisCollision += OnChassisCollision;
            _speedHolder.SetActive(true);
            
            CurrentMode = Mode.Waiting;
        }

        /// <summary>
        /// Loads the saved top speed and resets the run. It then runs one drive, rev, gear and
        /// sound pass; with _accel at 0 the wheel motors get speed 0 before Simulate takes over.
        /// </summary>
        public void Init()
        {
            _highestSpeed = _dataManager.Stats.GetStat(Stats_SO.StatOffsets.HighestSpeed);
            ResetCurrentValues();

            ApplyDrive();
            CalculateRevs();
            GearChanging();
            HandleSounds();
            _speedHolder.SetActive(true);
            CurrentMode = Mode.Waiting;
        }

        /// <summary>
        /// SetEngineData overwrites this. _currentSpeedAverage reaches 1 at half of this speed.
        /// </summary>
        [SerializeField] private float _topSpeed = 150;
        /// <summary>
        /// The share of full torque that ResetCurrentValues removes. A value of 0.9 leaves 10
        /// percent, which is then halved.
        /// </summary>
        private float _tractionControl = 0.9f;

        [SerializeField] private float _fullTorqueOverAllWheels = 23000f;
        /// <summary>
        /// Upper bound of the base rev value per gear in CalculateRevs. At 1 the eased curve spans
        /// the whole 0 to 1 range.
        /// </summary>
        private float _revRangeBoundary = 1f;


        #region Private Variables

        private SpriteRenderer _chassisSpriteRenderer;
        private SpriteRenderer _doorSpriteRenderer;

        private Sprite _chassisSprite;
        private Sprite _doorSprite;
        private Sprite _chassisDamagedSprite;
        private Sprite _doorDamagedSprite;

        private Rigidbody2D _chassisBody;
        private WheelJoint2D _frontWheelJoint;
        private WheelJoint2D _rearWheelJoint;
        private JointMotor2D _frontWheelMotor;
        private JointMotor2D _rearWheelMotor;
        private Door _door;

        /// <summary>
        /// Base push on the chassis in ApplyDrive. SetEngineData sets it to 50 plus the top speed,
        /// and HightRevsPenalty lowers it for a time.
        /// </summary>
        private float _chasisPowerBoost = DefaultChasisBoost;

        /// <summary>
        /// Kept as a float so gear fractions such as 1 / _numberOfGears divide without integer
        /// truncation.
        /// </summary>
        private float _numberOfGears = 5;

        [SerializeField]
        private float _currentSpeedAverage;

        public float PublicCurrentSpeed;

        [SerializeField]
        private int _currentGear;

        public float Revs; //This goes from 0 to 1

        #endregion

        #region Sound

        private float _pitchMultiplier = .8f;
        private float _lowPitchMin = 1f;
        private float _lowPitchMax = 5;
        private float _highPitchMultiplier = .25f;

        #endregion

        #region Gameplay

        /// <summary>
        /// Each effect has a single-hit threshold and a cumulative one. It fires when one
        /// collision's force passes the single value, or when the running _combinedImpactForce
        /// passes the cumulative value.
        /// </summary>
        private float _impactForceToBeDamaged;
        private float _cumulativeImpactForceToBeDamaged;
        private float _impactForceToLoseDoors;
        private float _cumulativeImpactForceToLoseDoors;
        private float _impactForceToExplode;
        private float _cumulativeImpactForceToExplode;
        /// <summary>
        /// Sum of every collision force reported while LeavingRamp. Reset each run.
        /// </summary>
        private float _combinedImpactForce;
        private bool _isDamaged;
        private bool _doorsRemoved;
        private bool _hasExploded;
        /// <summary>
        /// Set by a junker collision. It makes the end-of-level handler and the failed-launch
        /// timeout do nothing, and it is required for the manga flash.
        /// </summary>
        private bool _hasHitJunker;
        public GameObject PerfectStartSurround;

        #endregion

        public Mode CurrentMode;

        /// <summary>
        /// Simulate switches on this value. OnRamp and OnMidRamp have no case there, so nothing is
        /// simulated in those modes.
        /// </summary>
        public enum Mode
        {
            Waiting,
            Moving,
            OnRamp,
            OnMidRamp,
            LeavingRamp,
            PlayerSelecting,
            AtEnd
        };

        public enum SpeedType
        {
            Speed_MPH,
            Speed_KPH
        };

        public float RigidBodySpeed
        {
            get { return _chassisBody.velocity.x / 80; }
        }

        /// <summary>
        /// Magnitude in display units, so vertical motion counts too. RigidBodySpeed reads only the
        /// horizontal velocity.
        /// </summary>
        public float CurrentSpeed
        {
            get { return _chassisBody.velocity.magnitude * _speedMultipier; }
        }

        public bool HasExploded
        {
            get { return _hasExploded; }
        }

        private float _vehicleAcceleration;

        /// <summary>
        /// Seconds left before the run fails. It counts down while Moving with the ramp-start flag
        /// set.
        /// </summary>
        private float _rampFailCnt;
        private bool _playerHitRampStart;
        /// <summary>
        /// Seconds left after launch before the run fails. It counts down while LeavingRamp unless
        /// a junker was hit.
        /// </summary>
        private float _launchFailCnt;
        private ParticleSystem _frontWheelSpinParticles;
        private ParticleSystem _rearWheelSpinParticles;
        /// <summary>
        /// Start wheel-spin seconds: set to 2 on a pedal press when it is 0, then counted down in
        /// ApplyDrive. Only InitVehicle zeroes it, so once it drops below zero it stays there until
        /// the next vehicle setup.
        /// </summary>
        private float _wheelSpinCnt;
        private ParticleSystem _nitroFlames;
        private bool _displayedMangaFlash;

        public bool PlayerHitRampStart
        {
            get => _playerHitRampStart;
            // Any assignment rearms the 4-second timer, but the timer only counts down while the
            // flag is true.
            set
            {
                _playerHitRampStart = value;
                _rampFailCnt = 4; //Quickly react and I'll assume you over shot the ramp start
            }
        }

        /// <summary>
        /// Throttle from 0 to 1. It jumps to 1 with the pedal down, falls by 3 per second when
        /// released, and snaps to 0 below 0.01.
        /// </summary>
        private float _accel;
        /// <summary>
        /// Wheel motor speed at full throttle. ResetCurrentValues sets it, and RevsBust doubles it
        /// for a time.
        /// </summary>
        private float _currentTorque;
        /// <summary>
        /// Smoothed position, from 0 to 1, of the speed within the current gear's band.
        /// </summary>
        private float _gearFactor;
        private const float DefaultChasisBoost = 50;
        /// <summary>
        /// Switched on while waiting and during the countdown, and off when the car is released.
        /// </summary>
        [SerializeField] private GameObject _speedHolder;

        public bool IsPedalDown
        {
            set { _isPedalDown = value; }
        }

        public SpeedType _speedDisplayType = SpeedType.Speed_MPH;
        private Speedo _speedo;
        private bool _isPedalDown;

        /// <summary>
        /// Scales the forward chassis force. TriggerNitro sets it to _maxNitroBoost, and
        /// MoveVehicle decays it back to 1.
        /// </summary>
        private float _nitroMultiplier;
        private float _maxNitroBoost;
        /// <summary>
        /// Four engine layers. ResetCurrentValues starts them, HandleSounds crossfades them, and
        /// LaunchedOffRamp fades them all to silence.
        /// </summary>
        private AudioSource _lowAccelClip;
        private AudioSource _lowDecelClip;
        private AudioSource _highAccelClip;
        private AudioSource _highDecelClip;


        private PFXHandler _pfxHandler;
        private GameController _gameController;
        private DataManager _dataManager;
        /// <summary>
        /// Set last in InitVehicle. HandleSounds returns early until then because the audio sources
        /// are not yet assigned.
        /// </summary>
        private bool _vehicleInited;

        private void Awake()
        {
            _defaultPlayerCarPosition = PlayerCar.position;
        }


        // Start is called before the first frame update
        private void Start()
        {
            // Services are fetched here, so Init, SetEngineData and VehicleSetUp, which all use
            // them, must run after Start.
            _gameController = Context.Instance.Get<GameController>();
            _dataManager = Context.Instance.Get<DataManager>();
            _pfxHandler = _gameController.PFXHandler;

            if (_speedDisplayType == SpeedType.Speed_MPH)
            {
                _speedMultipier = MPH;
            }
            else
            {
                _speedMultipier = KPH;
            }

            CurrentMode = Mode.PlayerSelecting;

            // Players past level 3 are marked as having seen the tutorial.
            if (_dataManager.Level > 3)
            {
                _dataManager.TutorialSeen = true;
            }
        }

        private Vector2 pos;

        /// <summary>
        /// Destroys any previous vehicle object. InitVehicle then points every cached joint, body,
        /// sprite and audio source at the new clone.
        /// </summary>
        public void VehicleSetUp(VehicleReferences vehicleClone, int currentSkin)
        {
            if (_vehicleReference != null)
            {
                Destroy(_vehicleReference.gameObject);
            }

            _vehicleReference = vehicleClone;

            CurrentSkin = currentSkin;
            InitVehicle();
        }

        private void OnEnable()
        {
            // Paired with OnDisable so a disabled player receives no collision, end-of-level or
            // junker callbacks.
            ChassisCollider.OnChassisCollision += OnChassisCollision;
            EndOfLevelCollider.OnPlayerImpact += OnHitEndOfLevel;
            Junker.OnJunkerCollision += OnJunkerCollision;
        }

        private void OnDisable()
        {
            ChassisCollider.OnChassisCollision -= OnChassisCollision;
            EndOfLevelCollider.OnPlayerImpact -= OnHitEndOfLevel;
            Junker.OnJunkerCollision -= OnJunkerCollision;
        }

        private void OnJunkerCollision()
        {
            _hasHitJunker = true;
        }

        //Handle physics for the end of level
        private void OnHitEndOfLevel()
        {
            if (_hasHitJunker)
            {
                return;
            }

            // PlayerSelecting stops Simulate from driving or tracking. Every body is then frozen
            // in place before the explosion effects.
            CurrentMode = Mode.PlayerSelecting;

            _chassisBody.simulated = false; //Set physic off
            // A joint that broke after launch is destroyed by Unity and compares equal to null,
            // hence these checks. The wheel bodies are also turned off directly through the
            // vehicle references.
            if (_frontWheelJoint != null)
            {
                _frontWheelJoint.GetComponent<Rigidbody2D>().simulated = false;
            }

            if (_rearWheelJoint != null)
            {
                _rearWheelJoint.GetComponent<Rigidbody2D>().simulated = false;
            }

            _vehicleReference.FrontWheelBody.simulated = false;
            _vehicleReference.RearWheelBody.simulated = false;

            _pfxHandler.RequestExplosion(Chassis.position);

            CameraHandler cameraHandler = _gameController.CameraHandler;
            cameraHandler.TriggerBlur();
            cameraHandler.TriggerScreenShake();
            cameraHandler.TriggerBrightness();

            _gameController.SFXHandler.RequestExplosion(Chassis.position);
        
            // HitEnd keeps the end of level from being reported twice.
            if (!GameController.Instance.HitEnd)
            {
                _gameController.HitEndOfLevel();
            }
        }

        public void PlayerStartDriving()
        {
            // Staying in Waiting keeps the pedal revving the engine during the 3-second countdown.
            CurrentMode = Mode.Waiting;
            _startDistance = Chassis.position.x;
            StartCoroutine(StartCounting());
        }

        /// <summary>
        /// Releases the car after 3 seconds and grades the start by how far Revs is from
        /// _targetRivs.
        /// </summary>
        private IEnumerator StartCounting()
        {
            _speedHolder.SetActive(true);
            yield return new WaitForSeconds(3f);
            OnPlayerAccelerating?.Invoke();
            _speedHolder.SetActive(false);
            CurrentMode = Mode.Moving;

            Debug.Log("Target= " + _targetRivs+"Revs= " + Revs);
            // Within 0.03 either side counts as perfect. For example, with a target of 0.7, Revs
            // of 0.72 is perfect, 0.75 is over-revved and 0.65 is a plain start.
            if (Mathf.Abs(Revs - _targetRivs) < 0.03f)
            {
                StartCoroutine(RevsBust());
                GameController.Instance.SFXHandler.PlayPerfectStart();
                PerfectStartSurround.SetActive(true);
            }
            else if (Revs > _targetRivs)
            {
                SkidSFX.Play();
                Wheel[] wheels = _vehicleReference.gameObject.GetComponentsInChildren<Wheel>();
                foreach (var wheel in wheels)
                {
                    wheel.SlippyWheels();
                }

                // The car is already Moving during this second wait, with its wheels slippy and
                // _speedHolder shown again.
                _speedHolder.SetActive(true);
                yield return new WaitForSeconds(3f);

                foreach (var wheel in wheels)
                {
                    wheel.DefaultWheels();
                }

                OnPlayerAccelerating?.Invoke();
                _speedHolder.SetActive(false);
                GameController.Instance.SFXHandler.PlayPooreStart();
                // Waits for the penalty coroutine, so this one ends only after full power is
                // restored.
                yield return HightRevsPenalty();
            }
            else
            {
                GameController.Instance.SFXHandler.PlayGoGoGo();
            }
        }

        /// <summary>
        /// Doubles the wheel motor torque for Revs times 5 seconds, then halves it back. With Revs
        /// at 0.7 the boost lasts 3.5 seconds; the wait length is read once at the start.
        /// </summary>
        private IEnumerator RevsBust()
        {
            _currentTorque *= 2;
            yield return new WaitForSeconds(Revs * 5f);
            _currentTorque *= 0.5f;
        }

        private IEnumerator HightRevsPenalty()
        {
            // Removes 30 percent of the chassis push, scaled by Revs, for Revs times 3 seconds,
            // then adds the same amount back. With a boost of 200 and Revs of 0.9, the push drops
            // by 54 to 146 for 2.7 seconds.
            float penalty = _chasisPowerBoost * 0.3f * Revs;
            _chasisPowerBoost -= penalty;
            yield return new WaitForSeconds(Revs * 3);
            _chasisPowerBoost += penalty;
        }

        private void OnChassisCollision(Collision2D collision, float force)
        {

            // Only impacts after launch count toward damage and effects.
            if (CurrentMode != Mode.LeavingRamp)
            {
                return;
            }
            
            // Effects are placed at the first contact point.
            Vector2 pos = collision.contacts[0].point;
            _combinedImpactForce += force;
            if (collision.collider.tag == "Ground")
            {
                TouchedTheGround = true;
            }

            // The cumulative tests below run only on hits above 10. Smaller knocks still add to
            // the total but cannot trigger anything themselves.
            if (force > 10)
            {
                bool madeOfMetal = collision.collider.tag == "Metal";
                if (madeOfMetal)
                {
                    _pfxHandler.RequestSparks(pos);
                    _gameController.SFXHandler.RequestMetalImpact(pos);
                }

                if (force > 15)
                {
                    _pfxHandler.RequestVehicleToVehicleCollisionDust(pos);

                    // Needs an earlier junker hit, a metal surface and a force above 15. It shows
                    // at most once per run.
                    if (madeOfMetal && !_displayedMangaFlash && _hasHitJunker)
                    {
                        _displayedMangaFlash = true;
                        Vector3 screenPos = UnityEngine.Camera.main.WorldToScreenPoint(_chassisBody.position);
                        // Converts pixels to fractions of the screen; for example, x of 540 on a
                        // 1080-wide screen gives 0.5.
                        screenPos.x = screenPos.x / Screen.width;
                        screenPos.y = screenPos.y / Screen.height;
                        CameraHandler cameraHandler = _gameController.CameraHandler;
                        cameraHandler.DisplayManga(screenPos.x, screenPos.y);
                        cameraHandler.TriggerScreenShake();
                        cameraHandler.TriggerBrightness();
                    }
                }

                // Example: with a single-hit threshold of 40 and a cumulative one of 100, hits of
                // 30, 30, 30 and 20 leave the doors on until the fourth, when the total of 110
                // passes 100.
                if (!_doorsRemoved)
                {
                    if (force > _impactForceToLoseDoors)
                    {
                        _doorsRemoved = true;
                        _door.BreakJoint();
                    }
                    else if (_combinedImpactForce > _cumulativeImpactForceToLoseDoors)
                    {
                        _doorsRemoved = true;
                        _door.BreakJoint();
                    }
                }

                // TriggerSmallExplosion sets _hasExploded, so the explosion happens at most once
                // per run.
                if (!_hasExploded)
                {
                    if (force > _impactForceToExplode)
                    {
                        TriggerSmallExplosion(pos);
                    }
                    else if (_combinedImpactForce > _cumulativeImpactForceToExplode)
                    {
                        TriggerSmallExplosion(pos);
                    }
                }

                if (!_isDamaged)
                {
                    if (force > _impactForceToBeDamaged)
                    {
                        _isDamaged = true;
                        _door.ChangeToDamaged();
                        _chassisSpriteRenderer.sprite = _chassisDamagedSprite;
                    }
                    else if (_combinedImpactForce > _cumulativeImpactForceToBeDamaged)
                    {
                        _door.ChangeToDamaged();
                        _isDamaged = true;
                        _chassisSpriteRenderer.sprite = _chassisDamagedSprite;
                    }
                }
            }
        }

        /// <summary>
        /// Runs one step of the mode machine. Every timer in it uses Time.fixedDeltaTime, so
        /// timings are in real seconds only when it is called once per fixed step.
        /// </summary>
        public void Simulate()
        {
            if (CurrentMode == Mode.PlayerSelecting)
            {
                HandleSounds();
                return;
            }

            switch (CurrentMode)
            {
                case Mode.Waiting:
                {
                    // Outside Moving, MoveVehicle applies no drive force and CalculateRevs does
                    // nothing, so the pedal-driven Revs below is kept.
                    MoveVehicle();
                    if (_isPedalDown)
                    {
                        // The pedal raises Revs by 0.52 per second, and releasing it lowers Revs
                        // by 0.3 per second. From 0, Revs reaches 0.7 after about 1.35 seconds.
                        Revs += Time.fixedDeltaTime * 0.52f;
                    }
                    else if (Revs > 0)
                    {
                        Revs -= Time.fixedDeltaTime * 0.3f;
                    }

                    _speedo.PlotData(Revs, 0);
                    HandleSounds();

                    break;
                }
                case Mode.Moving:
                    MoveVehicle();
                    PublicCurrentSpeed = _chassisBody.velocity.magnitude * _speedMultipier;
                    _speedo.PlotData(Revs, PublicCurrentSpeed);
                    TrackDrivingDistance();
                    CheckForNotMakingItUpTheRamp();
                    break;
                case Mode.LeavingRamp:
                    CheckForFailedRampLaunch();
                    TrackRotations();
                    TrackHeight();
                    TrackTraveledDistance();
                    break;
            }
        }


        /// <summary>
        /// While the flag is set, updates the HUD's ramp state each step. It fails the run after
        /// the timer runs out unless LaunchedOffRamp clears the flag first.
        /// </summary>
        private void CheckForNotMakingItUpTheRamp()
        {
            if (_playerHitRampStart)
            {
                GameController.Instance.HUD.OnPlayerHitRamp();
                _rampFailCnt -= Time.fixedDeltaTime;

                if (_rampFailCnt <= 0)
                {
                    CurrentMode = Mode.PlayerSelecting;
                    _gameController.FailedRun();
                }
            }
        }

        /// <summary>
        /// Fails the run 5 seconds after launch unless a junker was hit. Reaching the end of the
        /// level first switches to PlayerSelecting, which stops this check.
        /// </summary>
        private void CheckForFailedRampLaunch()
        {
            if (_hasHitJunker)
            {
                return;
            }

            _launchFailCnt -= Time.fixedDeltaTime;

            if (_launchFailCnt <= 0)
            {
                CurrentMode = Mode.PlayerSelecting;
                _gameController.FailedRun();
            }
        }


        /// <summary>
        /// Loads engine tuning and turns acceleration into an extra chassis push. The value's place
        /// between the data manager's minimum and maximum is inverted and halved, so the minimum
        /// gives 0.5 and the maximum gives 0. Torque uses the new values only at the next
        /// ResetCurrentValues.
        /// </summary>
        public void SetEngineData(VehicleDataStruct dataStruct)
        {
            _topSpeed = dataStruct.TopSpeed;
            _fullTorqueOverAllWheels = dataStruct.FullTorque;
            _numberOfGears = dataStruct.NumberOfGears;
            _tractionControl = dataStruct.TractionControl;
            _chasisPowerBoost = DefaultChasisBoost + _topSpeed;

            float accel = dataStruct.Acceleration;
            float minPossibleAccel = _dataManager.MinPossibleAccel;
            float maxPossibleAccl = _dataManager.MaxPossibleAccel;

            accel -= minPossibleAccel;
            maxPossibleAccl -= minPossibleAccel;
            // Example: range 2 to 10 and acceleration 4 give (4-2)/(10-2) = 0.25, then
            // (1-0.25)*0.5 = 0.375.
            _vehicleAcceleration = 1 - (accel / maxPossibleAccl);
            _vehicleAcceleration *= .5f;
        }

        public void PlayerMidRamp()
        {
        }

        public void DestructionComplete()
        {
            // Copies the current rotation count into ReallyFinalRotations.
            ReallyFinalRotations = FinalRotations;
        }

        public void LaunchedOffRamp()
        {
            // Switches to flight: the motors go off and the joints get break limits so hard
            // landings can tear the wheels off.
            CurrentMode = Mode.LeavingRamp;
            OnPlayerOnRamp?.Invoke();
            //These lines of code below are for break the wheel joint 
            _frontWheelJoint.useMotor = false;
            _rearWheelJoint.useMotor = false;
            // Break force of 4000 and break torque of 3000 apply to both wheel joints.
            float jforce = 4000;
            _frontWheelJoint.breakForce = jforce;
            _rearWheelJoint.breakForce = jforce;
            _frontWheelJoint.breakTorque = jforce - 1000;
            _rearWheelJoint.breakTorque = jforce - 1000;

            _highDecelClip.DOFade(0, 0.3f);
            _lowDecelClip.DOFade(0, 0.3f);
            _highAccelClip.DOFade(0, 0.3f);
            _lowAccelClip.DOFade(0, 0.3f);

            // Also clears the ramp-start flag, which stops the Moving-mode ramp timer.
            _launchFailCnt = 5; //Quickly react and I'll assume you landed on the ramp too far off centre
            _playerHitRampStart = false;
            // Zero makes TrackRotations take its first sample as the starting angle.
            _lastRotationPoint = 0;
           
            Stats_SO stats = _dataManager.Stats;
            int hs = stats.GetStat(Stats_SO.StatOffsets.HighestSpeed);

            // Only a new record is saved, rounded to a whole number; for example, 87.6 is stored
            // as 88.
            if (_highestSpeed > hs)
            {
                stats.SetStat(Stats_SO.StatOffsets.HighestSpeed, Mathf.RoundToInt(_highestSpeed));
            }
        }

        /// <summary>
        /// The boost acts through ApplyDrive, so it adds push only while Moving with the pedal down
        /// and the wheel-spin over.
        /// </summary>
        public void TriggerNitro()
        {
            _nitroMultiplier = _maxNitroBoost;
            _nitroFlames.Play(true);
        }
        
        public bool TNTused;

        /// <summary>
        /// Explodes the car like TriggerSmallExplosion, but with an up-and-right impulse of twice
        /// the mass and without raising OnBonusEarned. It also sets TNTused.
        /// </summary>
        public void TriggerTNT()
        {
            Debug.Log("BOOOOOOOOM!!");
            pos = _chassisBody.position;
            _hasExploded = true;
            _pfxHandler.RequestPlayerExplosion(pos);
            _pfxHandler.RequestPlayerFire(Vector2.zero, _chassisBody.transform);
            _gameController.CameraHandler.TriggerBlur();
            _gameController.CameraHandler.TriggerScreenShake();
            _gameController.CameraHandler.TriggerBrightness();
            _gameController.SFXHandler.RequestExplosion(pos);
            _gameController.BonusTextPlotter.RequestBonusText("On Fire Bonus");
            _chassisBody.AddForceAtPosition(Vector2.one * _chassisBody.mass * 2, pos, ForceMode2D.Impulse);
            _chassisSpriteRenderer.DOColor(_burntColour, 5);
            TNTused = true;
        }

        /// <summary>
        /// Updates throttle, motor switches, nitro and drive. It then recomputes the speed ratio,
        /// revs, gear and sound; CalculateRevs sees the previous step's gear because GearChanging
        /// runs after it.
        /// </summary>
        private void MoveVehicle()
        {
            float dt = Time.fixedDeltaTime;

            if (_isPedalDown)
            {
                _accel = 1;
                if (_wheelSpinCnt == 0)
                {
                    _wheelSpinCnt = 2;
                }

                _frontWheelJoint.useMotor = true;
                _rearWheelJoint.useMotor = true;
            }
            else
            {
                // From full throttle, release takes about a third of a second to reach the 0.01
                // snap.
                if (_accel < .01f)
                {
                    _accel = 0;
                }
                else
                {
                    _accel -= (3 * dt);
                }

                // With the motors off, the wheels roll freely instead of being driven.
                _frontWheelJoint.useMotor = false;
                _rearWheelJoint.useMotor = false;
            }

            //Nitro boost
            if (_nitroMultiplier > 1f)
            {
                // Decays by 5 per second and is clamped at 1, so a boost of 3 lasts 0.4 seconds.
                _nitroMultiplier -= (5 * dt);
                if (_nitroMultiplier < 1f)
                {
                    _nitroMultiplier = 1f;
                }
            }

            if (_isPedalDown)
            {
                if (CurrentMode == Mode.Moving)
                {
                    ApplyDrive();
                    TestForWheelSpin();

                    if (PublicCurrentSpeed > _highestSpeed)
                    {
                        _highestSpeed = PublicCurrentSpeed;
                    }
                }
            }

            // Example: top speed 150 and current speed 45 give 45/75 = 0.6.
            _currentSpeedAverage = Mathf.Abs(CurrentSpeed / (_topSpeed / 2));

            CalculateRevs();
            GearChanging();
            HandleSounds();
        }

        /// <summary>
        /// During the start wheel-spin, the chassis is pulled left with a force of 10 times
        /// throttle. After that it is pushed right with boost times (throttle plus vehicle
        /// acceleration) times nitro, times 60 times the step length. Example: 200 × 1.375 × 1 ×
        /// 1.2 at a 0.02 s step gives 330.
        /// </summary>
        private void ApplyDrive()
        {
            float driveForce = _currentTorque * _accel;
            _frontWheelMotor.motorSpeed = driveForce;
            _rearWheelMotor.motorSpeed = driveForce;

            // JointMotor2D is a struct, so the edited copies have to be assigned back to the
            // joints.
            _frontWheelJoint.motor = _frontWheelMotor;
            _rearWheelJoint.motor = _rearWheelMotor;

            float force = _chasisPowerBoost * (_accel + _vehicleAcceleration);

            if (_wheelSpinCnt > 0)
            {
                _wheelSpinCnt -= Time.fixedDeltaTime;
                force = 10 * _accel;
                _chassisBody.AddForce(Vector2.left * force, ForceMode2D.Force);

                if (_wheelSpinCnt <= 0)
                {
                    OnPlayerWheelSpinComplete?.Invoke();
                }
            }
            else
            {
                force *= _nitroMultiplier;
                force *= 60 * Time.fixedDeltaTime;
                _chassisBody.AddForce(Vector2.right * force, ForceMode2D.Force);
            }
        }

        /// <summary>
        /// Rescales the velocity to the top speed, converted back from display units. For example,
        /// a top speed of 150 in MPH becomes about 67 units per second.
        /// </summary>
        private void CapSpeed()
        {
            if (CurrentSpeed > _topSpeed)
            {
                _chassisBody.velocity = (_topSpeed / _speedMultipier) * _chassisBody.velocity.normalized;
            }
        }

        /// <summary>
        /// Starts the spin particles only when the speed ratio is at most 0.3 and throttle is above
        /// 0.8. Each emitter is placed one unit right of its wheel, and the rear isPlaying check
        /// stops them restarting every step.
        /// </summary>
        private void TestForWheelSpin()
        {
            if (_currentSpeedAverage > 0.3)
            {
                return;
            }
            if (_accel > 0.8f)
            {
                if (_rearWheelSpinParticles.isPlaying == false)
                {
                    Vector3 vecPos = _rearWheelJoint.transform.position;
                    vecPos.x += 1;
                    _rearWheelSpinParticles.transform.position = vecPos;
                    _rearWheelSpinParticles.Play();

                    vecPos = _frontWheelJoint.transform.position;
                    vecPos.x += 1;
                    _frontWheelSpinParticles.transform.position = vecPos;
                    _frontWheelSpinParticles.Play();
                }
            }
        }

        /// <summary>
        /// Revs combines a base for the gear with progress inside it. The gear fraction is eased,
        /// then moved toward 1 by _gearFactor. Example with 5 gears in gear 2: 0.4 eases to 0.64,
        /// and with _gearFactor at 0.5 Revs becomes 0.64 + 0.5 × 0.36 = 0.82.
        /// </summary>
        private void CalculateRevs()
        {
            if (CurrentMode == Mode.Moving)
            {
                CalculateGearFactor();
                float gear = _currentGear / _numberOfGears;
                float revs = ULerp(0, _revRangeBoundary, CurveFactor(gear));
                Revs = ULerp(revs, 1, _gearFactor);
            }
        }

        /// <summary>
        /// The target is where the speed ratio sits between this gear's band edges, clamped to 0-1.
        /// Example with 5 gears in gear 2: the band is 0.4 to 0.6, so a ratio of 0.5 targets 0.5.
        /// Each 0.02 s step closes 10 percent of the gap.
        /// </summary>
        private void CalculateGearFactor()
        {
            float f = (1 / _numberOfGears);
            var targetGearFactor = Mathf.InverseLerp(f * _currentGear,
                f * (_currentGear + 1), _currentSpeedAverage);
            _gearFactor = Mathf.Lerp(_gearFactor, targetGearFactor,
                Time.fixedDeltaTime * 5f);
        }

        /// <summary>
        /// Shifts at most one gear per call: down below the band floor, up above its ceiling,
        /// clamped to 0 and _numberOfGears. Example with 5 gears in gear 1: a ratio of 0.45 passes
        /// 0.4, so the gear becomes 2.
        /// </summary>
        private void GearChanging()
        {
            float f = (1 / _numberOfGears) * (_currentGear + 1);
            float f2 = (1 / _numberOfGears) * (_currentGear);

            if (_currentSpeedAverage < f2)
            {
                _currentGear--;

                if (_currentGear < 0)
                {
                    _currentGear = 0;
                }
            }

            if (_currentSpeedAverage > f)
            {
                _currentGear++;

                if (_currentGear > _numberOfGears)
                {
                    _currentGear = (int) _numberOfGears;
                }
            }
        }

        /// <summary>
        /// Pitch follows Revs from 1 to 5, scaled by the multiplier, and the high clips run at a
        /// quarter of that. Volumes crossfade on eased revs and throttle: accel clips rise with
        /// revs and decel clips with low revs. Example: Revs 0.5 and full throttle give pitch 2.4
        /// low and 0.6 high, high accel volume 0.75, high decel 1.5, and both low clips 0.
        /// </summary>
        private void HandleSounds()
        {
            if (!_vehicleInited)
            {
                return;
            }
            
            float pitch = ULerp(_lowPitchMin, _lowPitchMax, Revs);
            pitch = Mathf.Min(_lowPitchMax, pitch);

            _lowAccelClip.pitch = pitch * _pitchMultiplier;
            _lowDecelClip.pitch = pitch * _pitchMultiplier;

            _highAccelClip.pitch = pitch * _highPitchMultiplier * _pitchMultiplier;
            _highDecelClip.pitch = pitch * _highPitchMultiplier * _pitchMultiplier;

            float accPedal = Mathf.Abs(_accel);
            float decPedal = 1 - accPedal;

            // Revs below 0.2 count as 0 and above 0.8 as 1. Each value is then eased through
            // 1-(1-x)^2.
            float revsFloat = Mathf.InverseLerp(0.2f, 0.8f, Revs);
            float revsFloatDec = 1 - revsFloat;

            revsFloat = 1 - (1 - revsFloat) * (1 - revsFloat);
            revsFloatDec = 1 - (1 - revsFloatDec) * (1 - revsFloatDec);

            accPedal = 1 - (1 - accPedal) * (1 - accPedal);
            decPedal = 1 - (1 - decPedal) * (1 - decPedal);

            _highDecelClip.volume = revsFloatDec * accPedal * 2;
            _lowDecelClip.volume = revsFloatDec * decPedal * 2;

            _highAccelClip.volume = revsFloat * accPedal;
            _lowAccelClip.volume = revsFloat * decPedal;
        }

        /// <summary>
        /// Marks the car exploded and plays effects, sound and the bonus event. It kicks the
        /// chassis upward with an impulse of 20 times its mass at the hit point, which can also
        /// spin it.
        /// </summary>
        private void TriggerSmallExplosion(Vector2 pos)
        {
            _hasExploded = true;
            _pfxHandler.RequestPlayerExplosion(pos);
            _pfxHandler.RequestPlayerFire(Vector2.zero, _chassisBody.transform);
            OnBonusEarned?.Invoke("On Fire Bonus", 1);
            _gameController.CameraHandler.TriggerBlur();
            _gameController.CameraHandler.TriggerScreenShake();
            _gameController.CameraHandler.TriggerBrightness();
            _gameController.SFXHandler.RequestExplosion(pos);
            _gameController.BonusTextPlotter.RequestBonusText("On Fire Bonus");
            _chassisBody.AddForceAtPosition(Vector2.up * _chassisBody.mass * 20, pos, ForceMode2D.Impulse);
            _chassisSpriteRenderer.DOColor(_burntColour, 5);
        }

        /// <summary>
        /// Adds the shortest signed angle step between samples, so wrapping past 360 is handled;
        /// for example, 350 to 10 adds +20, not -340. Only positive whole turns count, so turning
        /// the other way never earns a bonus.
        /// </summary>
        private void TrackRotations()
        {
            float tempCurrentRotation = Chassis.localEulerAngles.z;

            if (_lastRotationPoint == 0)
            {
                _lastRotationPoint = tempCurrentRotation;
            }

            float earlier = _lastRotationPoint;
            float later = tempCurrentRotation;
            float cd = Mathf.DeltaAngle(earlier, later);
            _totalRotations += cd;
            _lastRotationPoint = tempCurrentRotation;


            int fullRotationsInt = Mathf.FloorToInt(_totalRotations / 360.0f);

            if (fullRotationsInt <= 0)
            {
                return;
            }

            // Each new whole turn is announced once. Counts above 3 update FinalRotations without
            // showing any text.
            if (_currentRotationCount != fullRotationsInt)
            {
                _currentRotationCount = FinalRotations = fullRotationsInt;
                BonusTextPlotter botp = _gameController.BonusTextPlotter;
                if (FinalRotations == 1)
                {
                    botp.RequestBonusText("Wicked Rotation Bonus");
                }
                else if (FinalRotations == 2)
                {
                    botp.RequestBonusText("Awesome Rotation Bonus");
                }
                else if (FinalRotations == 3)
                {
                    botp.RequestBonusText("Mega Rotation Bonus");
                }
            }
        }

        /// <summary>
        /// Records a peak only when the chassis rises above the previous one. Each new peak adds
        /// its rounded rise over the last peak to DistanceFlown; peaks at or above
        /// DefaultChasisBoost (50) go to the challenge handler and show Rocket Man once.
        /// </summary>
        private void TrackHeight()
        {
                    if (Chassis.position.y > _highestHeight)
                {
                    int lastPeak = Mathf.RoundToInt(_highestHeight);
                    _highestHeight = Chassis.position.y;
                    _dataManager.Stats.IncStat(Stats_SO.StatOffsets.DistanceFlown, Mathf.RoundToInt(_highestHeight) - lastPeak);
                    
                    if (_highestHeight >= DefaultChasisBoost)
                    {
                        ChallengeHandler.Instance.JumpHeight(_highestHeight);
                        if (!_highestHeightBonusSent)
                        {
                            _highestHeightBonusSent = true;
                            _gameController.BonusTextPlotter.RequestBonusText("Rocket Man Bonus");
                        }
                    }
             
                }
        }

        /// <summary>
        /// Called every Moving step. The distance is the chassis x minus the start x; it goes to
        /// the challenge handler on each call, and what it grew by, rounded, to the DistanceDriven
        /// stat.
        /// </summary>
        private void TrackDrivingDistance()
        {
            int lastAmount = Mathf.RoundToInt(_traveledDrivingDistance);
            _traveledDrivingDistance = Chassis.position.x - _startDistance;
            ChallengeHandler.Instance.DrivingDistance(_traveledDrivingDistance);
            int roundedAmount = Mathf.RoundToInt(_traveledDrivingDistance);
            _dataManager.Stats.IncStat(Stats_SO.StatOffsets.DistanceDriven, roundedAmount - lastAmount);

            // Integer division happens before the cast. For example, 57 gives 57/11 = 5 and index
            // 4, while anything under 11 gives -1.
            int i = Mathf.RoundToInt((float) (roundedAmount / 11));
            _pfxHandler.RequestTracksideFirework(i - 1);
        }

        private void TrackTraveledDistance()
        {
            // Counts horizontal distance only and feeds Driven500Feet.
            _traveledDistance = Chassis.position.x - _startDistance;
            ChallengeHandler.Instance.JumpDistance(_traveledDistance);
        }

        // Interpolates between `from` to `to` by `value`
        private static float ULerp(float from, float to, float value)
        {
            // Unclamped, so values outside 0-1 extrapolate beyond from and to.
            return (1.0f - value) * from + value * to;
        }

        // t * (2-t)
        private float CurveFactor(float factor)
        {
            // Eases out: 0.4 maps to 0.64 and 1 maps to 1.
            return 1 - (1 - factor) * (1 - factor);
        }

        /// <summary>
        /// Parents the clone under PlayerCar and caches every component this controller drives. It
        /// then applies the skin sprites, wheel anchors, suspension and damage thresholds, sets up
        /// the camera and speedometer, and loads the rev target; _vehicleInited comes last so sound
        /// stays off until the audio sources are set.
        /// </summary>
        private void InitVehicle()
        {
            _vehicleTransform = _vehicleReference.transform;
            _vehicleTransform.SetParent(PlayerCar);
            _vehicleTransform.localPosition = Vector2.zero;
            _vehicleReference.gameObject.SetActive(true);
            _spriteReferences = _vehicleTransform.GetComponentInChildren<VehicleSpriteReferences>();

            _styleBonus = _dataManager.VehicleStyleData.GetVehicleStyleData(_vehicleReference.VehicleType, CurrentSkin);
            _drivenBefore = _dataManager.OwnedVehicles.DrivenBefore(_vehicleReference.VehicleType, CurrentSkin);
            Chassis = _vehicleReference.Chassis;
            _chassisBody = _vehicleReference.ChassisBody;
            _frontWheelJoint = _vehicleReference.FrontWheelJoint;
            _rearWheelJoint = _vehicleReference.RearWheelJoint;
            _frontWheelMotor = _frontWheelJoint.motor;
            _rearWheelMotor = _rearWheelJoint.motor;

            _wheelSpinCnt = 0;

            _frontWheelSpinParticles = _vehicleReference.FrontWheelSpinParticles;
            _rearWheelSpinParticles = _vehicleReference.RearWheelSpinParticles;

            // Only the y of each connected anchor is replaced; the joint's existing x is kept.
            Vector2 newTargetAnchor = _frontWheelJoint.connectedAnchor;
            newTargetAnchor.y = _vehicleReference.frontWheelAnchorY;
            _frontWheelJoint.connectedAnchor = newTargetAnchor;

            newTargetAnchor = _rearWheelJoint.connectedAnchor;
            newTargetAnchor.y = _vehicleReference.rearWheelAnchorY;
            _rearWheelJoint.connectedAnchor = newTargetAnchor;

            _highAccelClip = _vehicleReference.HighAccelClip;
            _lowAccelClip = _vehicleReference.LowAccelClip;
            _highDecelClip = _vehicleReference.HighDecelClip;
            _lowDecelClip = _vehicleReference.LowDecelClip;

            _chassisSpriteRenderer = _vehicleReference.ChassisSprite;
            _doorSpriteRenderer = _vehicleReference.DoorSprite;

            _chassisSprite = _spriteReferences.GetChassis(CurrentSkin);
            _doorSprite = _spriteReferences.GetDoor(CurrentSkin);
            _chassisDamagedSprite = _spriteReferences.GetDamagedChassis(CurrentSkin);
            _doorDamagedSprite = _spriteReferences.GetDamagedDoor(CurrentSkin);

            _chassisSpriteRenderer.sprite = _chassisSprite;
            _doorSpriteRenderer.sprite = _doorSprite;

            _door = _vehicleReference.Door;

            _door.DoorSprite = _doorSprite;
            _door.DoorDamagedSprite = _doorDamagedSprite;

            _impactForceToBeDamaged = _vehicleReference.ImpactForceToBeDamaged;
            _cumulativeImpactForceToBeDamaged = _vehicleReference.CumulativeImpactForceToBeDamaged;
            _impactForceToLoseDoors = _vehicleReference.ImpactForceToLoseDoors;
            _cumulativeImpactForceToLoseDoors = _vehicleReference.CumulativeImpactForceToLoseDoors;
            _impactForceToExplode = _vehicleReference.ImpactForceToExplode;
            _cumulativeImpactForceToExplode = _vehicleReference.CumulativeImpactForceToExplode;

            _nitroFlames = _vehicleReference.NitroFlames;

            // The suspension struct is copied, edited and assigned back. The front and rear wheels
            // take separate damping and frequency.
            JointSuspension2D jointSuspension2d = _frontWheelJoint.suspension;
            jointSuspension2d.dampingRatio = _vehicleReference.SuspensionDamping;
            jointSuspension2d.frequency = _vehicleReference.SuspensionFrequency;
            _frontWheelJoint.suspension = jointSuspension2d;

            jointSuspension2d = _rearWheelJoint.suspension;
            jointSuspension2d.dampingRatio = _vehicleReference.RearSuspensionDamping;
            jointSuspension2d.frequency = _vehicleReference.RearSuspensionFrequency;
            _rearWheelJoint.suspension = jointSuspension2d;

            _gameController.CameraHandler.SetVCamFollowTransform(Chassis);

            _speedo = _gameController.HUD.SpeedoHandler.SetSpeedo(_vehicleReference.VehicleType);
            VehicleDataStruct vehicleData = _dataManager.VehiclesData.GetVehicleData(_dataManager.CurrentVehicle);

            // Sets the target that StartCounting compares Revs against.
            _targetRivs = vehicleData.RevTarget;
            _vehicleInited = true;
        }

        /// <summary>
        /// Default used until InitVehicle loads the vehicle's RevTarget.
        /// </summary>
        private float _targetRivs = .7f;

        /// <summary>
        /// Clears the per-run damage flags, timers, throttle, gearing and tracking, recomputes
        /// torque and restarts the engine clips. It reads the vehicle reference and Chassis, so a
        /// vehicle must be set up first.
        /// </summary>
        private void ResetCurrentValues()
        {
            PublicCurrentSpeed = 0f;

            _doorsRemoved = false;
            _hasExploded = false;
            _isDamaged = false;
            _hasHitJunker = false;
            _playerHitRampStart = false;
            _displayedMangaFlash = false;

            _rampFailCnt = 0;
            _launchFailCnt = 0;
            _combinedImpactForce = 0;

            // Example: 23000 with traction 0.9 gives 2300, which is halved to 1150.
            _currentTorque = _fullTorqueOverAllWheels - (_tractionControl * _fullTorqueOverAllWheels);
            _currentTorque *= 0.5f;
            _currentGear = 0;
            _gearFactor = 0;
            _accel = 0;
            Revs = 0;

            _nitroMultiplier = 1;
            _maxNitroBoost = _vehicleReference.MaxNitroBoost;

            TouchedTheGround = false;
            _lastRotationPoint = 0;
            _totalRotations = 0;
            _currentRotationCount = 0;
            FinalRotations = 0;

            // Starting from the current chassis y means only rises above the start point count as
            // peaks.
            _highestHeight = Chassis.position.y;
            _traveledDistance = 0;
            _traveledDrivingDistance = 0;

            _highAccelClip.Play();
            _lowAccelClip.Play();
            _highDecelClip.Play();
            _lowDecelClip.Play();
        }
    }
}
