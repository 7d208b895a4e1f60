/*
 * Runs one level of the game. Init finds the scene's gameplay components, subscribes to
 * destruction, star-car and screen events, and turns off Unity's automatic 2D physics so that
 * FixedUpdate can step physics, the player controller, the player and the scroller in a fixed
 * order. Gameplay objects report progress through public calls (start driving, ramp stages,
 * launch, nitro, TNT, score and XP). When the stack destruction finishes, or two seconds after the
 * end is hit, the controller builds a GameResult, awards bonuses through BonusChecks and shows
 * either the vehicle-unlocked popup or the level-complete display. ResetLevel clears the
 * per-attempt fields and then re-initialises the components after a delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Script.Base;
using Script.Data;
using Script.GamePlay.Camera;
using Script.GamePlay.GameWorld;
using Script.GamePlay.HUD;
using Script.GamePlay.PFX;
using Script.GamePlay.Player;
using Script.GamePlay.Ramp;
using Script.GamePlay.StackCars;
using Script.Services;
using Script.UI;
using Script.UI.SpotLight;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Audio;
using Object = UnityEngine.Object;

namespace Script.GamePlay
{
    /// <summary>
    /// Init reads DataManager from the context, so this manager is declared to run after it.
    /// </summary>
    [ExecuteAfter(typeof(DataManager))]
    public class GameController : Manager<GameController>
    {
        /// <summary>
        /// Its exposed parameters "SFXVolume", "MusicVolume", "GamePlaySFX" and "GamePlayMusik" are
        /// set from the stored linear volumes through linearToDecibel.
        /// </summary>
        public AudioMixer MasterMixer;

        [HideInInspector] public bool UseGifRecorder = false;
        public  int         CurrentRampType = 1;

        /// <summary>
        /// None of these are assigned in the Inspector. Init fills each one with the first matching
        /// scene object from FindObjectOfType. Later calls assume they exist; only CountDownLights
        /// and PointsPlotter are null-checked, and only in some places.
        /// </summary>
        [HideInInspector] public CameraHandler               CameraHandler;
        [HideInInspector] public VehicleSetUp                VehicleSetUp;
        [HideInInspector] public PFXHandler                PFXHandler;
        [HideInInspector] public PiPHandler                PiPHandler;
        [HideInInspector] public LevelPlotter              LevelPlotter;
        [HideInInspector] public HUD.HUD                          HUD;
        [HideInInspector] public LevelCompleteDisplayHandler LevelCompleteDisplayHandler;
        [HideInInspector] public CoverAll                    CoverAll;
        [HideInInspector] public StackCarHandler             StackCarHandler;
        [HideInInspector] public PointsPlotter               PointsPlotter;
        [HideInInspector] public CountDownLights             CountDownLights;
        [HideInInspector] public SFXHandler                  SFXHandler;
        [HideInInspector] public VehicleUnlockedPopUp        VehicleUnlockedPopUp;
        [HideInInspector] public TutorialTextBoxHandler      TutorialTextBoxHandler;
        [HideInInspector] public BonusTextPlotter            BonusTextPlotter;
        [HideInInspector] public NitroBuyShortCut            NitroBuyShortCut;
        [HideInInspector] public TNTBuyShortCut              TNTBuyShortCut;
        [HideInInspector] public SocialShare                 SocialShare;

        public Player.Player Player             { get; private set; }
        public bool          PowerUpUsed        => _powerUpUsed;
        /// <summary>
        /// Write-only. Setting it false stops FixedUpdate from stepping the game, so a caller can
        /// drive Simulate itself.
        /// </summary>
        public bool          AutoSimulation     { set => _autoSimulation = value; }
        public bool          IsSinglePlayerGame { get; set; }
        public GameResult    GameResult         => _gameResult;

        /// <summary>
        /// These events are static, so subscribers are shared across controller instances. IncXP
        /// raises OnRankIncreased at most once per attempt.
        /// </summary>
        public static event RankIncreased  OnRankIncreased;
        public static event LevelStarted   OnLevelStarted;
        public event      Action           OnPlayerStartDriving;
        public event      Action           OnResetLevel;
        public event      Action<int>      OnLevelComplete;
        public event      Action           OnFailedRun;
        public event      Action           OnNitroUsed;
        public event      Action           OnCalculateGameResult;

        /// <summary>
        /// These are per-attempt tallies. ResetLevel zeroes _score and _xp, and nextLevel adds _xp
        /// and _rewardXP to the stored XP.
        /// </summary>
        int  _score;
        bool _powerUpUsed;
        int  _xp;
        int  _rewardXP;
        /// <summary>
        /// Latch that stops IncXP from raising OnRankIncreased again until ResetLevel clears it.
        /// </summary>
        bool _rankFloaterShown;

        /// <summary>
        /// When true, startGame skips level plotting, and Init and Destruct skip the next-level and
        /// unlock-popup subscriptions.
        /// </summary>
        public bool IsEditor;

        /// <summary>
        /// Set by Junker.OnStarCarDestroyed. It decides whether DestructionComplete shows the
        /// unlock popup, and OnLoadSpotLight writes this type to NewlyUnlockedStarCar.
        /// </summary>
        bool _starCarDestroyed;
        Vehicles _starCarType;

        Scroller _scroller;

        bool _autoSimulation;

        /// <summary>
        /// Set in Init and cleared in Destruct, so it is null outside the controller's active
        /// lifetime.
        /// </summary>
        public static GameController Instance { get; private set; }

        DataManager              _dataManager;
        Player.PlayerController  _playerController;
        DiscountManager          _discountManager;
        GameResult               _gameResult;

        [SerializeField] RampUIHandler _handlerRamp;

        int recorderCount;


        /// <summary>
        /// Init calls _playerController.Init, so the controller must already be created and
        /// registered here in Load.
        /// </summary>
        protected override void Load(Context context)
        {
            _playerController = new Player.PlayerController();
            context.Add(_playerController);
        }

        protected override void Init(Context context)
        {
            Instance          = this;
            _dataManager      = context.Get<DataManager>();
            _discountManager  = context.Get<DiscountManager>();

            IsSinglePlayerGame = true;
            // Devices reporting 256 MB of graphics memory or less are logged to analytics.
            UseGifRecorder     = SystemInfo.graphicsMemorySize > 256;
            if (!UseGifRecorder)
            {
                AnalyticsHandler.Instance.Log("SocialShareDisabled", "DeviceVRam", SystemInfo.graphicsMemorySize.ToString());
            }

            UseGifRecorder = false;
            // The player is added to the context before the player controller's Init receives that
            // same context.
            Player         = FindObjectOfType<Player.Player>();
            context.Add(Player);

            CameraHandler              = FindObjectOfType<CameraHandler>();
            VehicleSetUp               = FindObjectOfType<VehicleSetUp>();
            PFXHandler                 = FindObjectOfType<PFXHandler>();
            PiPHandler                 = FindObjectOfType<PiPHandler>();
            LevelPlotter               = FindObjectOfType<LevelPlotter>();
            HUD                        = FindObjectOfType<HUD.HUD>();
            LevelCompleteDisplayHandler = FindObjectOfType<LevelCompleteDisplayHandler>();
            CoverAll                   = FindObjectOfType<CoverAll>();
            StackCarHandler            = FindObjectOfType<StackCarHandler>();
            PointsPlotter              = FindObjectOfType<PointsPlotter>();
            CountDownLights            = FindObjectOfType<CountDownLights>();
            SFXHandler                 = FindObjectOfType<SFXHandler>();
            VehicleUnlockedPopUp       = FindObjectOfType<VehicleUnlockedPopUp>();
            TutorialTextBoxHandler     = FindObjectOfType<TutorialTextBoxHandler>();
            BonusTextPlotter           = FindObjectOfType<BonusTextPlotter>();
            NitroBuyShortCut           = FindObjectOfType<NitroBuyShortCut>();
            TNTBuyShortCut             = FindObjectOfType<TNTBuyShortCut>();
            SocialShare                = FindObjectOfType<SocialShare>();
            _scroller                  = FindObjectOfType<Scroller>();

            _playerController.Init(context);

            if (CoverAllCanvas.Instance)
            {
                CoverAllCanvas.Instance.FadeDown();
            }
            // DOTween delays startGame by 0.1 s, so the rest of Init (event subscriptions, physics
            // mode) finishes before the level starts. The intro sound follows at 3 s.
            DOVirtual.DelayedCall(0.1f, startGame);
            DOVirtual.DelayedCall(3f, () => { SFXHandler.PlayIntroduction(); });

            if (GamePlay.Audio.MusicPlayer.Instance != null)
            {
                // Music is faded down with zero duration during gameplay. The garage and spotlight
                // paths fade it back up.
                GamePlay.Audio.MusicPlayer.Instance.FadeDown(0f);
            }
            
            // Destruct removes each of these subscriptions. The Junker and SpotLightScreen events
            // are reached through their types, so a missed removal would keep calling into a
            // destroyed controller.
            StackCarHandler.OnDestructionFinished += DestructionComplete;
            Junker.OnStarCarDestroyed             += OnStarCarDestroyed;
            SpotLightScreen.OnSpotLightScreenDisposed += OnSpotLightScreenDisposed;

            if (!IsEditor)
            {
                LevelCompleteDisplayHandler.OnNextLevelSelected            += nextLevel;
                Debug.Log("NEXT2");
                VehicleUnlockedPopUp.OnVehicleUnlockedPopUpClosed += OnLoadSpotLight;
            }

            // With automatic 2D physics off, physics advances only when Simulate runs. Destruct
            // turns it back on.
            Physics2D.autoSimulation = false;
            _autoSimulation          = true;
        }

        /// <summary>
        /// Mirrors Init in reverse: context entries, Instance, event handlers and the physics mode
        /// are all undone.
        /// </summary>
        protected override void Destruct()
        {
            Context.Instance.Remove(_playerController);
            Context.Instance.Remove(Player);

            Instance = null;

            StackCarHandler.OnDestructionFinished -= DestructionComplete;
            Junker.OnStarCarDestroyed             -= OnStarCarDestroyed;
            SpotLightScreen.OnSpotLightScreenDisposed -= OnSpotLightScreenDisposed;

            if (!IsEditor)
            {
                LevelCompleteDisplayHandler.OnNextLevelSelected            -= nextLevel;
                VehicleUnlockedPopUp.OnVehicleUnlockedPopUpClosed -= OnLoadSpotLight;
            }
            Physics2D.autoSimulation = true;
        }

        void FixedUpdate()
        {
            if (_autoSimulation)
            {
                Simulate();
            }
        }

        /// <summary>
        /// Steps 2D physics by one fixed timestep, then lets the player controller, the player and
        /// the scroller react to the updated bodies. It is public so it can be stepped manually
        /// when _autoSimulation is false.
        /// </summary>
        public void Simulate()
        {
            Physics2D.Simulate(Time.fixedDeltaTime);
            _playerController.Process();
            Player.Simulate();
            _scroller.Simulate();
        }

        /// <summary>
        /// Only records the car; the popup decision is made later in DestructionComplete.
        /// </summary>
        void OnStarCarDestroyed(Vehicles starCar)
        {
            _starCarDestroyed = true;
            _starCarType = starCar;
        }
      
        /// <summary>
        /// Returns from the spotlight screen. It fades the covers down and unmutes the SFX that
        /// OnLoadSpotLight muted. It stamps the time for Level - 1 and marks the current level as
        /// LevelToSkipTimer. Then it opens the level-complete display with the star-car flag, which
        /// is true on this path.
        /// </summary>
        void OnSpotLightScreenDisposed()
        {
            CoverAllCanvas.Instance.FadeDown();
            SFXHandler.UnMute();
            
            CoverAll.FadeDown();
    
            
            TimeHandler.Instance.SetTimeStamp(_dataManager.Level - 1);
            _dataManager.LevelToSkipTimer = _dataManager.Level;

            LevelCompleteDisplayHandler.Init(Context.Instance, _starCarDestroyed);
        }

        /// <summary>
        /// Restores the stored music volume and fades the cover up. The garage loads after 0.4 s so
        /// the fade covers the scene change.
        /// </summary>
        public void OnGarageSelected()
        {
            AnalyticsHandler.Instance.Log("GarageSelected", "Game", "1");

            ScreenHistory.Instance.AddToHistory(UIScreens.Game);

            if (GamePlay.Audio.MusicPlayer.Instance != null)
            {
                GamePlay.Audio.MusicPlayer.Instance.FadeUp();
            }

            MasterMixer.SetFloat("MusicVolume", linearToDecibel(_dataManager.MusicVolume));

            CoverAll.FadeUp();
            DOVirtual.DelayedCall(0.4f, MenuManager.Instance.LoadGarage);
        }
        
        /// <summary>
        /// Runs when the unlock popup closes. It stores the destroyed star car for the spotlight
        /// screen, mutes gameplay SFX and restores the music. After the 0.4 s cover fade it loads
        /// the spotlight screen; OnSpotLightScreenDisposed reverses these steps.
        /// </summary>
        void OnLoadSpotLight()
        {
            _dataManager.NewlyUnlockedStarCar = _starCarType;
            
            SFXHandler.Mute();
            
            MasterMixer.SetFloat("MusicVolume", linearToDecibel(_dataManager.MusicVolume));

            if (GamePlay.Audio.MusicPlayer.Instance != null)
            {
                GamePlay.Audio.MusicPlayer.Instance.FadeUp();
            }

            CoverAll.FadeUp();
            DOVirtual.DelayedCall(0.4f, MenuManager.Instance.LoadSpotLightScreen);
        }
        
        /// <summary>
        /// Applies the stored volumes, then initialises the components in order: VehicleSetUp
        /// before the player, and LevelPlotter only outside editor mode, using the stored ramp
        /// type. It finishes by starting the red countdown sequence.
        /// </summary>
        void startGame()
        {
            if (MasterMixer != null)
            {
                Debug.Log("GameController::startGame - " + _dataManager.SFXVolume + " m: " + _dataManager.MusicVolume);
                Debug.Log("Mixer Details", MasterMixer);

                MasterMixer.SetFloat("SFXVolume", linearToDecibel(_dataManager.SFXVolume));
                MasterMixer.SetFloat("MusicVolume", linearToDecibel(_dataManager.MusicVolume));
                MasterMixer.SetFloat("GamePlaySFX", linearToDecibel(_dataManager.SFXVolume));
                MasterMixer.SetFloat("GamePlayMusik", linearToDecibel(_dataManager.MusicVolume));
            }
            else
            {
                Debug.Log("GameController::init - mastermixer is null");
            }

            VehicleSetUp.Init(Context.Instance);
            
            if (!IsEditor)
            {
                LevelPlotter.RampType = _dataManager.Ramp;
                LevelPlotter.Init();
            }

            Player.Init();
            
            CameraHandler.Init();
            PiPHandler.Init();
            HUD.Init();
            NitroBuyShortCut.Display();
            TNTBuyShortCut.Display();

            AnalyticsHandler.Instance.LogLevelStart(_dataManager.Level);

            // The current vehicle's country of origin is passed to ChallengeHandler for this run.
            VehicleDataStruct vehicleData  = _dataManager.VehiclesData.GetVehicleData(_dataManager.CurrentVehicle);
            ChallengeHandler.Instance.CountryOfOrigin = vehicleData.CountryOfOrigin;
            
            if (CountDownLights != null)
            {
                CountDownLights.DisplayRedSequence();
            }


        }

        /// <summary>
        /// Subscribers to OnPlayerStartDriving run before the player starts. The PiP view is
        /// disposed and the buy shortcuts are hidden, because they are only offered before the
        /// start.
        /// </summary>
        public void PlayerStartDriving()
        {
            OnPlayerStartDriving?.Invoke();
            
            Player.PlayerStartDriving();
            PiPHandler.Dispose();
            NitroBuyShortCut.Hide();
            TNTBuyShortCut.Hide();
            
            if (CountDownLights != null)
            {
                CountDownLights.DisplayStartSequence();
            }
        }
        /// <summary>
        /// Sets the flag once; repeated calls while on the ramp change nothing.
        /// </summary>
        public void PlayerOnRamp()
        {
            if (!Player.PlayerHitRampStart)
            {
                Player.PlayerHitRampStart = true;
            }
        }
        public void PlayerMidRamp()
        {
            Player.PlayerMidRamp();
            CameraHandler.RemoveLookAhead();
        }
        /// <summary>
        /// At launch the HUD is hidden, the camera switches to the crash cam and the points canvas
        /// is turned on for the score popups that follow.
        /// </summary>
        public void PlayerLaunchedOffRamp()
        {
            HUD.Hide();
            Player.LaunchedOffRamp();
            SFXHandler.PlayFlyingCar();

            BonusTextPlotter.Display();

            if (UseGifRecorder)
            {
                recorderCount++;
            }

            Debug.Log("recordercount = " + recorderCount);
            if (recorderCount == 1)
            {
                Debug.Log(string.Format ("Recording Started"));
                
            }
            
            CameraHandler.ChangeToCrashCam();

            if (PointsPlotter != null)
            {
                PointsPlotter.TurnOnPointsCanvas();
            }
        }

        /// <summary>
        /// In single-player, this spends a stored nitro, notifies challenges and bumps the
        /// NitrosUsed stat. In every mode it raises OnNitroUsed and marks a power-up as used, which
        /// withholds the Purist Bonus in CalculateGameResultInternal.
        /// </summary>
        public void NitroPressed()
        {
            if (IsSinglePlayerGame)
            {
                _dataManager.NumberOfNitros--;
                
                ChallengeHandler.Instance.NitroUsed();
                
                _dataManager.Stats.IncStat(Stats_SO.StatOffsets.NitrosUsed, 1);
            }
          
            OnNitroUsed?.Invoke();
            _powerUpUsed = true;
            
            VisualizeNitro();
        }

        /// <summary>
        /// Unlike NitroPressed, this decrements the stored TNT count in every mode and raises no
        /// event. It also marks a power-up as used.
        /// </summary>
        public void TNTPressed()
        {
            _powerUpUsed               = true;
            _dataManager.NumberOfTNTs -= 1;
            VisualizeTNT();
        }

        void VisualizeNitro()
        {
            CameraHandler.NitroTriggered();
            Player.TriggerNitro();
        }

        /// <summary>
        /// Reuses the camera's nitro effect, then triggers the player's TNT.
        /// </summary>
        void VisualizeTNT()
        {
            CameraHandler.NitroTriggered();
            Player.TriggerTNT();
        }

        /// <summary>
        /// The total always accumulates. A popup appears at pointsPos only when a PointsPlotter
        /// exists.
        /// </summary>
        public void IncScore(int amount, Vector2 pointsPos)
        {
            _score += amount;

            if (PointsPlotter != null)
            {
                PointsPlotter.RequestPoints(pointsPos, amount);
            }
        }

        /// <summary>
        /// XP keeps accumulating after the latch is set. The rank check compares only this
        /// attempt's _xp with GetNextRankXP(rank), where -1 means there is no next rank. The test
        /// is strict: with 500 needed, 500 does not fire and 501 does.
        /// </summary>
        public void IncXP(int amount)
        {
            _xp += amount;
            
            Debug.Log("INCLUDING EXP");
            if (_rankFloaterShown)
            {
                return;
            }

            int rank     = _dataManager.Rank;
            int xpNeeded = _dataManager.RankData.GetNextRankXP(rank);
            if (xpNeeded == -1)
            {
                return;
            }

            if (_xp > xpNeeded)
            {
                AnalyticsHandler.Instance.Log("RankIncreased", "Rank", rank.ToString());
                Debug.Log("INCLUDING EXP part 2");
                _rankFloaterShown = true;
                if (OnRankIncreased != null)
                {
                    OnRankIncreased.Invoke();
                }

            }
        }

        /// <summary>
        /// Reward XP is kept separate and only added to the stored XP in nextLevel.
        /// </summary>
        public void IncRewardXP(int amount)
        {
            _rewardXP += amount;
        }

        /// <summary>
        /// True from HitEndOfLevel until two seconds later. While true, CalculateGameResultInternal
        /// withholds the Style and Happy Landing bonuses.
        /// </summary>
        public bool HitEnd = false;
        public void HitEndOfLevel()
        {
            HitEnd = true;
            StartCoroutine(pauseAfterHittingEndOfLevel());
        }

        /// <summary>
        /// Subscribers are notified first. In single-player the level resets after 0.5 s, giving
        /// the failed-attempt HUD time to show.
        /// </summary>
        public void FailedRun()
        {
            OnFailedRun?.Invoke();

          
            HUD.FailedAttemptAtLevel();
            if (IsSinglePlayerGame)
            {
                DOVirtual.DelayedCall(0.5f, ResetLevel);
            }

            if (UseGifRecorder && recorderCount == 1)
            {
                Debug.Log(string.Format("Level Ended. Stopped Recording"));
                recorderCount = 0;
            }
        }

        public void SocialShareRequested()
        {
             SocialShare.Display();
        }
        
        /// <summary>
        /// Reached from StackCarHandler.OnDestructionFinished or from the end-of-level coroutine,
        /// and does nothing without a display handler. After computing the result, a destroyed star
        /// car routes through the unlock popup, the spotlight screen and OnSpotLightScreenDisposed.
        /// Otherwise the display opens at once with false.
        /// </summary>
        public void DestructionComplete()
        {
            if (LevelCompleteDisplayHandler == null)
            {
                return;
            }

            Player.DestructionComplete();
            AnalyticsHandler.Instance.LogLevelEnd(_dataManager.Level);

            if (UseGifRecorder && recorderCount == 1)
            {
                Debug.Log(string.Format("Stopped Recording"));
                recorderCount = 0;
            }

           

            CalculateGameResult();

            // Finishing level 3 unlocks the garage.
            if (_dataManager.Level == 3)
            {
                AnalyticsHandler.Instance.Log("GarageUnlocked");
                _dataManager.CanViewGarage = true;
            }

            if (_starCarDestroyed)
            {
                VehicleUnlockedPopUp.Display(_starCarType);
                return;
            }
            
            LevelCompleteDisplayHandler.Init(Context.Instance, false);
        }

        /// <summary>
        /// Computes the result and then notifies OnCalculateGameResult. CalculateGameResultInternal
        /// does the same work without the event.
        /// </summary>
        public void CalculateGameResult()
        {
            CalculateGameResultInternal();
            OnCalculateGameResult?.Invoke();
        }

        /// <summary>
        /// Replaces _gameResult on every call. Each call also adds to the CarsDestroyed stat and
        /// the challenge count again, so it should run once per result. CompletePercentage is
        /// truncated, for example 7 of 9 destroyed gives 77.7 and then 77, so 100 needs every car
        /// destroyed.
        /// </summary>
        public void CalculateGameResultInternal()
        {
            _gameResult                         = new GameResult();
            _gameResult.NumberOfCarsInStack     = StackCarHandler.NumberOfCarsInStack;
            _gameResult.NumberOfCarsDestroyed   = StackCarHandler.NumberOfCarsDestroyed;
            _gameResult.NumberOfCarsExploded    = StackCarHandler.NumberOfCarsExploded;
            _gameResult.CompletePercentage      = (int)(((float)_gameResult.NumberOfCarsDestroyed/ (float)_gameResult.NumberOfCarsInStack) * 100f);

            _gameResult.Score = _score;
            ChallengeHandler.Instance.StackCarsDestroyed(_gameResult.NumberOfCarsDestroyed);
            DataManager.Data.Stats.IncStat(Stats_SO.StatOffsets.CarsDestroyed, _gameResult.NumberOfCarsDestroyed);

            if (_gameResult.CompletePercentage == 100)
            {
                BonusChecks.Instance.bonusEarned("100% Bonus", 1f);
            }
            else if (_gameResult.CompletePercentage == 0)
            {
                BonusChecks.Instance.bonusEarned("Pity Bonus", 1);
            }

            // Awarded when every car in the stack exploded, with the exploded count as its amount.
            // Fireproof is nested inside, so it also requires that condition.
            if (_gameResult.NumberOfCarsExploded == _gameResult.NumberOfCarsInStack)
            {
                BonusChecks.Instance.bonusEarned("Shock and Awe Bonus", _gameResult.NumberOfCarsExploded);
                ChallengeHandler.Instance.HundredPercentAndExplosions();

                if (!Player.HasExploded)
                {
                    BonusChecks.Instance.bonusEarned("Fireproof Bonus", 1);
                }
            }

            if (_gameResult.NumberOfCarsDestroyed == 1)
            {
                BonusChecks.Instance.bonusEarned("Clinical Strike Bonus", 1);
            }

            // Only the extreme crowd levels, 0 and 9, earn a bonus.
            if (DataManager.Data.CrowdLevel == 0)
            {
                BonusChecks.Instance.bonusEarned("Hardcore Crowd Bonus", 1);
            }
            else if (DataManager.Data.CrowdLevel == 9)
            {
                BonusChecks.Instance.bonusEarned("Full House Bonus", 1);
            }

            if (!PowerUpUsed)
            {
                BonusChecks.Instance.bonusEarned("Purist Bonus", 1);
            }

            if (Player.StyleBonus > 1 && !HitEnd)
            {
                BonusChecks.Instance.bonusEarned("Style Bonus", Player.StyleBonus);
            }

            if (!Player.TouchedTheGround && !HitEnd)
            {
                BonusChecks.Instance.bonusEarned("Happy Landing Bonus", 1);
            }

            // The rotation bonuses stack: 3 rotations earn Wicked, Awesome and Mega, and 2 earn
            // the first two.
            int rotations = Player.ReallyFinalRotations;
            if (rotations > 0)
            {
                BonusChecks.Instance.bonusEarned("Wicked Rotation Bonus", 1);
                if (rotations > 1)
                {
                    BonusChecks.Instance.bonusEarned("Awesome Rotation Bonus", 1);

                    if (rotations > 2)
                    {
                        BonusChecks.Instance.bonusEarned("Mega Rotation Bonus", 1);
                    }
                }
            }

            if (Player.Reached250Feet)
            {
                BonusChecks.Instance.bonusEarned("Rocket Man Bonus", 1);
            }

            if (Player.Driven500Feet)
            {
                BonusChecks.Instance.bonusEarned("Epic Length Bonus", 1);
            }

            // This bonus is never awarded here; its stored Amount is only cleared. Any explosion
            // clears it. With no explosions, it is cleared only when Amount is below the stack
            // size: with 8 cars, an Amount of 8 is kept and 5 becomes 0.
            BonusDataStruct bonusOnly = DataManager.Data.BonusScores.GetBonusDataStruct("Only Blow the Doors Off Bonus");

            if (_gameResult.NumberOfCarsExploded == 0)
            {
                if (bonusOnly.Amount < _gameResult.NumberOfCarsInStack)
                {
                    bonusOnly.Amount = 0;
                    DataManager.Data.BonusScores.SetBonusDataStruct(bonusOnly.DisplayText, bonusOnly);
                }
            }
            else
            {
                bonusOnly.Amount = 0;
                DataManager.Data.BonusScores.SetBonusDataStruct(bonusOnly.DisplayText, bonusOnly);
            }

            if (!Player.DrivenBefore)
            {
                BonusChecks.Instance.bonusEarned("New Car Smell Bonus", 1);
            }

        }

        /// <summary>
        /// Copies only Score and BonusScore into the existing result, so
        /// CalculateGameResultInternal must have created _gameResult first.
        /// </summary>
        public void OverrideResult(GameResult gameResult)
        {
            _gameResult.Score = gameResult.Score;
            _gameResult.BonusScore = gameResult.BonusScore;
        }

        /// <summary>
        /// In single-player, cash is derived from Score plus the bonus. OnLevelComplete is raised
        /// with bonusScore in every mode.
        /// </summary>
        public void SetScoreResult(int bonusScore)
        {
            if (IsSinglePlayerGame)
            {
                _gameResult.BonusScore = bonusScore;
                int finalScore         = _gameResult.Score + _gameResult.BonusScore;
                SetCashEarned(finalScore);
            }
            OnLevelComplete?.Invoke(bonusScore);
        }

        /// <summary>
        /// Cash is one hundredth of the score, truncated, plus any cash-boost fraction. For
        /// example, 12,345 gives 123, and a 0.5 boost adds 61 for 184.
        /// </summary>
        public void SetCashEarned(int finalScore)
        {
            int cash = (int)(finalScore / 100f);
            if (_discountManager.GetSimpleDiscount(DiscountType.CashBoosts, out float discount))
            {
                cash += (int)(cash * discount);
            }

            _gameResult.CashEarned = cash;
        }


        /// <summary>
        /// Commits the attempt: XP and reward XP go to the stored XP, TempStars go to AwardedStars,
        /// and the StarsWon stat is set to that total. Single-player tutorial stage Level1 advances
        /// to Level2. waitForReset re-initialises the stack cars one frame later.
        /// </summary>
        void nextLevel()
        {
            StartCoroutine(waitForReset());
            _dataManager.BonusScores.Reset();
            _dataManager.XP += _xp + _rewardXP;
            _dataManager.AwardedStars += _dataManager.TempStars;
            
            Debug.Log($"GameController::nextLevel - TempStars[{_dataManager.TempStars}] Awarded Stars[{_dataManager.AwardedStars}]");
            _dataManager.Stats.SetStat(Stats_SO.StatOffsets.StarsWon, _dataManager.AwardedStars);

            if (IsSinglePlayerGame && !_dataManager.TutorialSeen && _dataManager.CurrentTutorialStage == DataManager.TutorialStages.Level1)
            {
                _dataManager.CurrentTutorialStage = DataManager.TutorialStages.Level2;

            }
        }

        /// <summary>
        /// Fades the cover up and clears the attempt state, bonus scores and scroller. Subscribers
        /// are then notified, and housekeeping waits 0.5 s so it runs behind the cover.
        /// </summary>
        public void ResetLevel()
        {
            CoverAll.FadeUp();

            _scroller.ResetLevel();
            _score             = 0;
            _xp                = 0;
            _rankFloaterShown  = false;
            _powerUpUsed       = false;
            _starCarDestroyed  = false;
            
            _dataManager.BonusScores.Reset();

            OnResetLevel?.Invoke();

            DOVirtual.DelayedCall(0.5f, housekeeping);
        }

        /// <summary>
        /// Repeats most of startGame's setup. VehicleSetUp is not re-run, and LevelPlotter gets
        /// HouseKeeping instead of Init. It ends with waitForReset, which fades the cover down
        /// again.
        /// </summary>
        void housekeeping()
        {
            PFXHandler.HouseKeeping();
            SFXHandler.Dispose();
            Player.Restart();
            LevelPlotter.HouseKeeping();
            CameraHandler.Init();
            CountDownLights.Reset();
            PiPHandler.Init();
            HUD.Init();
            NitroBuyShortCut.Display();
            TNTBuyShortCut.Display();
            StartCoroutine(waitForReset());
        }

        /// <summary>
        /// Converts a 0–1 gain to decibels: 1 gives 0 dB, 0.5 about -6.02 dB and 0.1 gives -20 dB.
        /// Zero maps to -144 dB, because Log10(0) is negative infinity.
        /// </summary>
        public float linearToDecibel(float linear)
        {
            return linear != 0f ? 20.0f * Mathf.Log10(linear) : -144.0f;
        }
        
        /// <summary>
        /// Waits until the end of the frame before re-initialising the stack cars. It then fades
        /// the cover down and refreshes the ramp UI slider.
        /// </summary>
        System.Collections.IEnumerator waitForReset()
        {
            yield return new WaitForEndOfFrame();
            StackCarHandler.Init();
            CoverAll.FadeDown();
            PiPHandler.RampUiHandler.InternalSliderCall();
        }

        /// <summary>
        /// Waits two seconds before finishing the level, then clears HitEnd so the bonus checks
        /// behave normally again.
        /// </summary>
        IEnumerator pauseAfterHittingEndOfLevel()
        {
            if (Player.CurrentMode != Script.GamePlay.Player.Player.Mode.AtEnd)
            {
                Debug.Log("RESET");
            }
            yield return new WaitForSeconds(2f);
            DestructionComplete();
            HitEnd = false;
        }

        IEnumerator gifRecorderTimer()
        {
            yield return new WaitForSeconds(10f);
        }

        #region IncreaseRank
        /// <summary>
        /// Signatures for the static OnLevelStarted and OnRankIncreased events.
        /// </summary>
        public delegate void LevelStarted();
        public delegate void RankIncreased();
        #endregion
    }
}
