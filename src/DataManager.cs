/*
 * Keeps the player's progress, currencies, settings and tutorial flags in one singleton manager,
 * next to tables loaded from JSON spreadsheet files. Init loads the tables and seeds the cache,
 * then copies the local save into its fields through ApplyGameSave, then builds a per-level
 * lookup. FillGameSave does the reverse copy, and OnAppLostFocus uses it to write the save out.
 * Testing flags set in the inspector override parts of what ApplyGameSave reads. DailyRewardTimer
 * holds no state of its own; each of its properties reads or writes PlayerPrefs directly.
 */
using System;
using System.Collections.Generic;
using Script.Base;
using Script.Data;
using Script.Data.Challenges;
using Script.Services;
using I2.Loc;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Audio;
using PlayerPrefs = UnityEngine.PlayerPrefs;
using Random = System.Random;

/// <summary>
/// Init asks the context for GameSaveManager and calls LoadPlayerLocal on it straight away, so that
/// manager has to be initialised before this one.
/// </summary>
[ExecuteAfter(typeof(GameSaveManager))]
public class DataManager : Manager<DataManager>
{
    /// <summary>
    /// Language codes stored in the save; GetLanguage maps the device language onto them and falls
    /// back to en for any language not listed.
    /// </summary>
    public enum CountryCodes
    {
        en,
        fr,
        de,
        es,
        it,
        pt,
        ar,
    }
    
    /// <summary>
    /// None marks a finished tutorial: ApplyGameSave sets TutorialSeen to true whenever the loaded
    /// stage is None.
    /// </summary>
    public enum TutorialStages
    {
        Level1,
        Level2,
        Level3,
        None
    }

    /// <summary>
    /// Assigned at the start of Init, so it stays null for any code that reads it before this
    /// manager has initialised.
    /// </summary>
    public static DataManager Data;

    /// <summary>
    /// Default avatar list; ApplyGameSave replaces it with the save's array.
    /// </summary>
    private int[] _openedAvatars = new int[] {0, 1, 2, 3, 4, 5, 6, 7};

    /// <summary>
    /// How the flags act here: UnlockAllLevels unlocks every entry in createLevelData;
    /// PlayWithSpecificVehicle keeps the inspector's CurrentVehicle and CurrentSkin; TestTutorial
    /// forces TutorialSeen to false; SkipTutorial opens every screen; SetCoinsAmount and
    /// SetNotesAmount keep the inspector currency values instead of the saved ones.
    /// </summary>
    [Header("Testing")]
    public bool UnlockAllLevels = false;
    public bool UnlockAllCars = false;
    [InfoBox("Set this then set Current Vehicle below")]
    public bool PlayWithSpecificVehicle = false;
    [InfoBox("Set this then set the Level value below")]
    public bool TestSpecificLevel = false;
    [InfoBox("Set this then set CurrentTutorialStage below")]
    public bool TestTutorial = false;
    public bool SkipTutorial = false;
    [InfoBox("Set this then set Currency1 below")]
    public bool SetCoinsAmount = false;
    [InfoBox("Set this then set Currency2 below")]
    public bool SetNotesAmount = false;

    [Header("Player Properties")]
    [SerializeField] private string _socialId;
    [SerializeField] private string _playerName;
    [SerializeField] private int _rank;
    [SerializeField] private int _xp;
    [SerializeField] private int _currentAvatar;
    /// <summary>
    /// Null until ApplyGameSave copies in the save's array.
    /// </summary>
    private int[] _openedArenaItems;

    public int Level = 1;
    /// <summary>
    /// Sets the size of the level lookup; level numbers 1 to MaxLevel map to indices 0 to MaxLevel
    /// - 1.
    /// </summary>
    public int MaxLevel = 101;
    [Header("Stars won")]
    public int AwardedStars = 0;
    [HideInInspector]
    public int TempStars = 0;

    [Header("Purchased Items")]
    [SerializeField] private int _numberOfNitros = 15;
    [SerializeField] private int _numberOfTNTs;
    [SerializeField] private int _ramp = 1;

    [Header("Vehicle Properties")]
    [SerializeField]
    public Vehicles CurrentVehicle = Vehicles.Rodge_Larger;
    [SerializeField]
    public int CurrentSkin = 0;

    [Header("Currency Properties")]
    [SerializeField] private int _currency1 = 0;
    [SerializeField] private int _currency2 = 0;

    [Header("Volume Properties")]
    public float SFXVolume = 1f;
    public float MusicVolume = 1f;

    [Header("Arena Properties")]
    public int Hoardings = 0;
    public int TierLower = 0;
    public int TierUpper = 0;
    public int StadiumRoof = 0;
    public AudioMixer masterMixer;
    private int _shareToolTipCnt = 1;

    private int _crowdLevel = 0;

    /// <summary>
    /// Out-of-range values are dropped silently and the old level is kept. For example, a save
    /// holding 12 leaves the previous value in place.
    /// </summary>
    public int CrowdLevel
    {
        get => _crowdLevel;
        set
        {
            if (value >= 0 && value <= 9)
                _crowdLevel = value;
        }
    }

    public int AnnouncerType;
    public CountryCodes CountryCode;

    [HideInInspector] public int LevelToSkipTimer = -1;

    public string IconUrl = "";

    private TutorialData _tutorialData;

    #region Tutorial

    /// <summary>
    /// True from rank 5 upward.
    /// </summary>
    public bool MultiplayerUnlockByProgress { get => Rank > 4; }

    [Header("Tutorial Properties")]
    public bool TutorialSeen;
    public bool TutorialSeen2;
    [HideIf("TutorialSeen")]
    public TutorialStages CurrentTutorialStage;
    [HideIf("TutorialSeen")]
    public bool CanViewShop;
    [HideIf("TutorialSeen")]
    public bool CanViewGarage;
    [HideIf("TutorialSeen")]
    public bool CanViewArena;
    [HideIf("TutorialSeen")]
    public bool CanViewMultiplayer;
    [HideIf("TutorialSeen")]
    public bool CanViewChallenges;
    [HideIf("TutorialSeen")]
    public bool HasViewedShop;
    [HideIf("TutorialSeen")]
    public bool HasViewedGarage;
    [HideIf("TutorialSeen")]
    public bool HasViewedArena;
    [HideIf("TutorialSeen")]
    public bool HasViewedMultiplayer;
    [HideIf("TutorialSeen")]
    public bool HasViewedChallenges;
    [HideIf("TutorialSeen")]
    public bool HasChangedName;
    [HideInInspector]
    public DateTime LastAdViewedTime;
    
    /// <summary>
    /// Created on first read and reused after that; the value is never written to the save here.
    /// </summary>
    public TutorialData TutorialData
    {
        get => _tutorialData ?? (_tutorialData = new TutorialData());
    }

    #endregion Tutorial
    
    #region Needed to display share tool tip

    /// <summary>
    /// Reading this property advances a counter, so every read counts, including reads from a
    /// debugger. The counter starts at 1 and counts 2, 3, 4, then 5 wraps to 0, and all those reads
    /// return false. The next read sees the old value 0 and returns true. So the first true comes
    /// on the fifth read, and after that on every fifth read.
    /// </summary>
    public bool ShouldDisplayShareToolTip
    {
        get
        {
            int oldVal = _shareToolTipCnt;
            _shareToolTipCnt = (++_shareToolTipCnt) == 5 ? 0 : _shareToolTipCnt;

            return oldVal == 0;
        }
    }

    #endregion Needed to display share tool tip

    #region Needed to display support page

    /// <summary>
    /// Kept in PlayerPrefs, not in GameSave, so it is not part of FillGameSave or ApplyGameSave.
    /// </summary>
    public bool IsLikedOnFB
    {
        get => PlayerPrefsUtility.GetBool("IsLikedOnFB", false);
        set => PlayerPrefsUtility.SetBool("IsLikedOnFB", value);
    }

    #endregion Needed to display support page

    #region Vehicle Data
    /// <summary>
    /// Filled by FillMinMaxData from the vehicle and style tables. The large Min starting values
    /// let the first real value replace them.
    /// </summary>
    [HideInInspector] public int MaxPossibleSpeed = 0;
    [HideInInspector] public int MinPossibleSpeed = 10000;
    [HideInInspector] public float MaxPossibleAccel = 0f;
    [HideInInspector] public float MinPossibleAccel = 10000;
    [HideInInspector] public int MaxPossibleWeight = 0;
    [HideInInspector] public int MinPossibleWeight = 10000;
    [HideInInspector] public float MaxStyle = 0f;
    [HideInInspector] public float MinStyle = 1000;
    [HideInInspector] public Vehicles NewlyUnlockedStarCar;
    [HideInInspector] public float HydraulicSlider1;
    [HideInInspector] public float HydraulicSlider2;
    [HideInInspector] public float HydraulicSlider3;
    #endregion Vehicle Data

    #region Ramp Data

    /// <summary>
    /// Assigned in LoadDataFromCache. The Odin attributes show these fields read-only and only in
    /// play mode.
    /// </summary>
    [SerializeField, ReadOnly, HideInEditorMode] public Vehicles_SO VehiclesData;
    [SerializeField, ReadOnly, HideInEditorMode] public VehiclePrices_SO VehiclesPricesData;
    [SerializeField, ReadOnly, HideInEditorMode] public OwnedVehicles_SO OwnedVehicles;
    [SerializeField, ReadOnly, HideInEditorMode] public VehicleStyle_SO VehicleStyleData;
    [SerializeField, ReadOnly, HideInEditorMode] public LevelTargets_SO LevelTargets;
    [SerializeField, ReadOnly, HideInEditorMode] public Records_SO RecordsData;
    [SerializeField, ReadOnly, HideInEditorMode] public Rank_SO RankData;
    [SerializeField, ReadOnly, HideInEditorMode] public BonusScores_SO BonusScores;
    [SerializeField, ReadOnly, HideInEditorMode] public Challenges_SO ChallengeMaster;
    [SerializeField, ReadOnly, HideInEditorMode] public UnlockStars_SO UnlockStars;
    [SerializeField, ReadOnly, HideInEditorMode] public Stats_SO Stats;
    [SerializeField, ReadOnly, HideInEditorMode] public InputVerifier InputVerifier;
    [SerializeField, ReadOnly, HideInEditorMode] public Discounts_SO DiscountsData;
    [SerializeField, ReadOnly, HideInEditorMode] public Purchases_SO PurchasesData;
    [SerializeField, ReadOnly, HideInEditorMode] public BannerTime_SO BannerTimeData;
    [SerializeField, ReadOnly, HideInEditorMode] public Script.Data.Prices_SO Prices;
    [SerializeField, ReadOnly, HideInEditorMode] public Script.Data.AvatarPrices_SO AvatarPrices;

    private int _dataVersion;
    /// <summary>
    /// A new instance on every read; all of its state lives in PlayerPrefs, so any instance gives
    /// the same values.
    /// </summary>
    public DailyRewardTimer DailyRewardTimer { get => new DailyRewardTimer();}

    public int[]  OwnedRamp { get => _ownedRamp; set => _ownedRamp = value; }

    #endregion Ramp Data

    /// <summary>
    /// One entry per level, indexed by level number minus one; rebuilt on every Init rather than
    /// read from the save.
    /// </summary>
    private LevelData[] _levelDataLookUp;

    /// <summary>
    /// Order matters here. LoadDataFromCache must create the ChallengeMaster, RecordsData,
    /// OwnedVehicles and Stats instances before ApplyGameSave calls Create or Load on them.
    /// ApplyGameSave also needs masterMixer assigned in the inspector.
    /// </summary>
    protected override void Init(Context context)
    {
        Data = this;
        _gameSaveManager = context.Get<GameSaveManager>();
        LoadDataFromCache();
        // With skipIfExist true, cache entries that already exist are left as they are.
        SaveDataToCache(skipIfExist: true);
        GameSave gameSaveLocal = _gameSaveManager.LoadPlayerLocal();
        ApplyGameSave(gameSaveLocal);
        
        // Reset to the current UTC time on each start; it is not saved.
        LastAdViewedTime = DateTime.UtcNow;

        createLevelData();
    }

    #region Cache Loading
    /// <summary>
    /// Ten tables come from JSON, and the player-owned containers start empty through
    /// CreateInstance. ApplyGameSave fills those containers later. FillMinMaxData runs last because
    /// it scans VehiclesData and VehicleStyleData.
    /// </summary>
    private void LoadDataFromCache()
    {
        VehiclesData = DataUtils.LoadDataFromJson<Vehicles_SO>("Spreadsheets/VehicleData/VehicleData");
        VehiclesPricesData = DataUtils.LoadDataFromJson<VehiclePrices_SO>("Spreadsheets/VariantCosts/VariantCosts");
        VehicleStyleData = DataUtils.LoadDataFromJson<VehicleStyle_SO>("Spreadsheets/StyleRating/StyleRating");
        BonusScores = DataUtils.LoadDataFromJson<BonusScores_SO>("Spreadsheets/BonusScores/BonusScores");
        UnlockStars = DataUtils.LoadDataFromJson<UnlockStars_SO>("Spreadsheets/StarUnlocks/StarUnlocks");
        Prices = DataUtils.LoadDataFromJson<Script.Data.Prices_SO>("Spreadsheets/Prices/Prices");
        AvatarPrices = DataUtils.LoadDataFromJson<Script.Data.AvatarPrices_SO>($"Spreadsheets/AvatarPrices/AvatarPrices");
        DiscountsData = DataUtils.LoadDataFromJson<Discounts_SO>("Spreadsheets/DiscountData/DiscountData");
        PurchasesData = DataUtils.LoadDataFromJson<Purchases_SO>("Spreadsheets/PurchaseData/PurchaseData");
        BannerTimeData = DataUtils.LoadDataFromJson<BannerTime_SO>("Spreadsheets/BannerTimeData/BannerTimeData");

        OwnedVehicles = OwnedVehicles_SO.CreateInstance();
        LevelTargets = LevelTargets_SO.CreateInstance();
        RecordsData = Records_SO.CreateInstance();
        RankData = Rank_SO.CreateInstance();
        ChallengeMaster = Challenges_SO.CreateInstance();
        Stats = Stats_SO.CreateInstance();
        InputVerifier = InputVerifier.CreateInstance();
        FillMinMaxData();

        // Read here and written back only in OnAppLostFocus; nothing shown changes it in between.
        _dataVersion = PlayerPrefs.GetInt("DataVersion", 0);
    }

    /// <summary>
    /// Writes the same ten JSON-loaded tables that LoadDataFromCache reads.
    /// </summary>
    public void SaveDataToCache(bool skipIfExist)
    {
        DataUtils.SaveToCache(VehiclesData, "SpreadSheets/VehicleData/VehicleData", skipIfExist);
        DataUtils.SaveToCache(VehiclesPricesData, "SpreadSheets/VariantCosts/VariantCosts", skipIfExist);
        DataUtils.SaveToCache(VehicleStyleData, "SpreadSheets/StyleRating/StyleRating", skipIfExist);
        DataUtils.SaveToCache(BonusScores, "SpreadSheets/BonusScores/BonusScores", skipIfExist);
        DataUtils.SaveToCache(UnlockStars, "SpreadSheets/StarUnlocks/StarUnlocks", skipIfExist);
        DataUtils.SaveToCache(Prices, "SpreadSheets/Prices/Prices", skipIfExist);
        DataUtils.SaveToCache(AvatarPrices, "SpreadSheets/AvatarPrices/AvatarPrices", skipIfExist);
        DataUtils.SaveToCache(BannerTimeData, "SpreadSheets/BannerTimeData/BannerTimeData", skipIfExist);
        DataUtils.SaveToCache(DiscountsData, "SpreadSheets/DiscountData/DiscountData", skipIfExist);
        DataUtils.SaveToCache(PurchasesData, "SpreadSheets/PurchaseData/PurchaseData", skipIfExist);
    }
    #endregion Cache Loading

    #region Database
    /// <summary>
    /// Logs and then calls the callback at once with false, on the caller's thread.
    /// </summary>
    public void LoadFromDatabase(Action<bool> callback)
    {
        Debug.Log("DataManager::spreLoadFromDatabase");
        callback(false);
    }

    #endregion Database
    /// <summary>
    /// Finds the range of each vehicle stat across the table. For example, top speeds of 120, 180
    /// and 150 give MinPossibleSpeed 120 and MaxPossibleSpeed 180.
    /// </summary>
    private void FillMinMaxData()
    {
        // Mins are reset to 1000, so if every vehicle has a stat above 1000 that minimum stays at
        // 1000. Maxes are not reset and keep their field values from before.
        MinPossibleSpeed = 1000;
        MinPossibleWeight = 1000;
        MinPossibleAccel = 1000f;

        foreach (VehicleDataStruct vehicle in VehiclesData.List)
        {
            if (vehicle.TopSpeed > MaxPossibleSpeed)
            {
                MaxPossibleSpeed = vehicle.TopSpeed;
            }
                if (vehicle.TopSpeed < MinPossibleSpeed) MinPossibleSpeed = vehicle.TopSpeed;

            if (vehicle.Acceleration > MaxPossibleAccel)
            {
                MaxPossibleAccel = vehicle.Acceleration;
            }
                if (vehicle.Acceleration < MinPossibleAccel) MinPossibleAccel = vehicle.Acceleration;

            if (vehicle.Weight > MaxPossibleWeight)
            {
                MaxPossibleWeight = vehicle.Weight;
            }
                if (vehicle.Weight < MinPossibleWeight) MinPossibleWeight = vehicle.Weight;
        }

        // The style maximum comes from multiplier index 3 and the minimum from index 0, so each
        // style entry needs at least four multipliers or indexing throws.
        foreach (VehicleStyleDataStruct VehcileStyle in VehicleStyleData.List)
        {
            if (VehcileStyle.Mulitpliers[3] > MaxStyle)
            {
                MaxStyle = VehcileStyle.Mulitpliers[3];
            }
            if(VehcileStyle.Mulitpliers[0] < MinStyle)
            {
                MinStyle = VehcileStyle.Mulitpliers[0];
            }
        }
    }

    /// <summary>
    /// Copies the live fields into the current save before writing it, so the saved data matches
    /// the in-memory state.
    /// </summary>
    public void OnAppLostFocus()
    {
        FillGameSave(_gameSaveManager.CurrentSave);
        _gameSaveManager.SavePlayer();
        PlayerPrefs.SetInt("DataVersion", _dataVersion);
    }

    /// <summary>
    /// Arrays are assigned by reference, so the save and this manager share the same avatar, arena
    /// and ramp arrays. The four data containers are turned into their save form through Save().
    /// </summary>
    public void FillGameSave(GameSave save)
    {
        save.PlayerName = _playerName;
        save.SocialId = _socialId;
        save.Rank = _rank;
        save.XP = _xp;
        save.Currency1 = _currency1;
        save.Currency2 = _currency2;
        save.NumberOfNitros = _numberOfNitros;
        save.NumberOfTNTs = _numberOfTNTs;
        save.Ramp = _ramp;
        save.OwnedRamp = _ownedRamp;
        save.CurrentAvatar = _currentAvatar;
        save.OpenedAvatars = _openedAvatars;
        save.OpenedArenaItems = _openedArenaItems;
        save.AwardedStars = AwardedStars;
        save.CurrentVehicle = CurrentVehicle;
        save.CurrentSkin = CurrentSkin;
        save.CountryCode = CountryCode;
        save.SFXVolume = SFXVolume;
        save.MusicVolume = MusicVolume;
        save.Hoardings = Hoardings;
        save.TierLower = TierLower;
        save.TierUpper = TierUpper;
        save.CrowdLevel = CrowdLevel;
        save.StadiumRoof = StadiumRoof;
        save.AnnouncerType = AnnouncerType;
        save.TutorialSeen = TutorialSeen;
        save.CurrentTutorialStage = CurrentTutorialStage;
        save.CanViewShop = this.CanViewShop;
        save.CanViewGarage = this.CanViewGarage;
        save.CanViewArena = this.CanViewArena;
        save.CanViewMultiplayer = this.CanViewMultiplayer;
        save.CanViewChallenges = this.CanViewChallenges;
        save.HasViewedShop = this.HasViewedShop;
        save.HasViewedGarage = this.HasViewedGarage;
        save.HasViewedArena = this.HasViewedArena;
        save.HasViewedMultiplayer = this.HasViewedMultiplayer;
        save.HasViewedChallenges = this.HasViewedChallenges;
        save.HasChangedName = this.HasChangedName;
        save.RecordsData = RecordsData.Save();
        save.ChallengeMaster = ChallengeMaster.Save();
        save.OwnedVehicles = OwnedVehicles.Save();
        save.Stats = Stats.Save();
    }

    /// <summary>
    /// Takes a 1-based level number: level 1 reads index 0. A number of 0 or above MaxLevel throws
    /// IndexOutOfRangeException, and any call before Init finds a null lookup.
    /// </summary>
    public LevelData GetLevelDataStruct(int levelNumber)
    {
        return _levelDataLookUp[levelNumber - 1];
    }

    public int GetNumberOfAttempts(int levelNumber)
    {
        var levelData = _levelDataLookUp[levelNumber - 1];
        return levelData.Attempts;
    }

    /// <summary>
    /// Copies the entry out, increments it, then stores it back, so the change holds even when
    /// LevelData is a value type.
    /// </summary>
    public void IncNumberOfAttempts(int levelNumber)
    {
        var levelData = _levelDataLookUp[levelNumber - 1];
        ++levelData.Attempts;
        _levelDataLookUp[levelNumber - 1] = levelData;
    }

    /// <summary>
    /// Applies the local save first, then overwrites many of the same fields from PlayerPrefs keys,
    /// each with its own default. For example, CrowdLevel defaults to 4 here.
    /// </summary>
    private void loadPlayerPrefs()
    {
        GameSave gameSave = _gameSaveManager.LoadPlayerLocal();
        ApplyGameSave(gameSave);
        AwardedStars = PlayerPrefs.GetInt("AwardedStars", 0);

        if (!PlayWithSpecificVehicle)
        {
            CurrentVehicle = PlayerPrefsUtility.GetEnum<Vehicles>("CurrentVehicle", Vehicles.Rodge_Larger);
            CurrentSkin = PlayerPrefs.GetInt("CurrentSkin", 0);
        }

        // GetLanguage runs even when the key already exists, so it sets
        // LocalizationManager.CurrentLanguage on every call.
        CountryCode = PlayerPrefsUtility.GetEnum<CountryCodes>("CountryCode", GetLanguage());
        SFXVolume = PlayerPrefs.GetFloat("SFXVolume", 1f);
        MusicVolume = PlayerPrefs.GetFloat("MusicVolume", 1f);
        // The mixer takes decibels, so the linear 0 to 1 volumes go through linearToDecibel first.
        // The SFX and music values also drive the gameplay groups.
        masterMixer.SetFloat("SFXVolume", linearToDecibel(SFXVolume));
        masterMixer.SetFloat("MusicVolume", linearToDecibel(MusicVolume));
        masterMixer.SetFloat("GamePlaySFX", linearToDecibel(SFXVolume));
        masterMixer.SetFloat("GamePlayMusik", linearToDecibel(MusicVolume));
        Hoardings = PlayerPrefs.GetInt("Hoardings", 0);
        TierLower = PlayerPrefs.GetInt("TierLower", 0);
        TierUpper = PlayerPrefs.GetInt("TierUpper", 0);
        CrowdLevel = PlayerPrefs.GetInt("CrowdLevel", 4);
        StadiumRoof = PlayerPrefs.GetInt("StadiumRoof", 0);
        AnnouncerType = PlayerPrefs.GetInt("AnnouncerType", 0);
        _dataVersion = PlayerPrefs.GetInt("DataVersion", 0);

        if (!TestTutorial)
        {
            TutorialSeen = PlayerPrefsUtility.GetBool("TutorialSeen", false);
            CurrentTutorialStage = PlayerPrefsUtility.GetEnum<TutorialStages>("CurrentTutorialStage", TutorialStages.Level1);
        }
        else
        {
            TutorialSeen = false;
            Debug.Log("RESET TUTORIAL");
        }

        LastAdViewedTime = DateTime.UtcNow;
    }

    /// <summary>
    /// Sets the localization language to the name of the system language as a side effect. It then
    /// maps six languages to their codes; for example, German gives de, and Japanese falls to en.
    /// </summary>
    private CountryCodes GetLanguage()
    {
        var systemLanguage = Application.systemLanguage;
        LocalizationManager.CurrentLanguage = systemLanguage.ToString();
        
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Arabic:                
                return CountryCodes.ar;
            case SystemLanguage.German:                
                return CountryCodes.de;
            case SystemLanguage.French:                
                return CountryCodes.fr;
            case SystemLanguage.Spanish:
                return CountryCodes.es;
            case SystemLanguage.Italian:
                return CountryCodes.it;
            case SystemLanguage.Portuguese:
                return CountryCodes.pt;
            default:
                return CountryCodes.en;
        }
    }

    public string PlayerName { get => _playerName; set => _playerName = value; }

    /// <summary>
    /// The setter also writes the ID straight into the current save, so the change is kept even
    /// without a FillGameSave call.
    /// </summary>
    public string SocialId
    {
        get => _socialId;
        set
        {
            _socialId = value;
            _gameSaveManager.CurrentSave.SocialId = _socialId;
        }
    }

    public int Rank { get => _rank; set => _rank = value; }
    public int XP { get => _xp; set => _xp = value; }
    /// <summary>
    /// Set equal to XP in ApplyGameSave, so it stays at the loaded value while XP changes during
    /// the session.
    /// </summary>
    public int PreviousXP { get; set; }
    public int Currency1 { get => _currency1; set => _currency1 = value; }
    public int Currency2 { get => _currency2; set => _currency2 = value; }
    public int NumberOfNitros { get => _numberOfNitros; set => _numberOfNitros = value; }
    public int NumberOfTNTs { get => _numberOfTNTs; set => _numberOfTNTs = value; }
    public int Ramp { get => _ramp; set => _ramp = value; }
    public int CurrentAvatar { get => _currentAvatar; set => _currentAvatar = value; }

    public int[] OpenedAvatars
    {
        get => _openedAvatars;
        set => _openedAvatars = value;
    }

    public int[] OpenedArenaItems
    {
        get => _openedArenaItems;
        set => _openedArenaItems = value;
    }

    public int FireRing { get; set; }

    /// <summary>
    /// Used by ApplyGameSave as the name when the save holds an empty one.
    /// </summary>
    public string DefaultPlayerName { get => SystemInfo.deviceUniqueIdentifier; }

    public string DefaultGeneratedName { get => new DefaultNameGenerator().GetGeneratedName(null); }

    /// <summary>
    /// Copies a GameSave into the live fields. It then decides whether the save is a fresh default
    /// one, and for each data container either creates new contents or loads the saved ones.
    /// </summary>
    public void ApplyGameSave(GameSave save)
    {
        // Only an empty string marks a default save here; a null name is not equal to "" and is
        // copied as it is.
        var saveContainsDefaultData = save.PlayerName == "";

        _playerName = saveContainsDefaultData ? DefaultPlayerName : save.PlayerName;
        _socialId = save.SocialId;
        _rank = save.Rank;
        _currentAvatar = save.CurrentAvatar;
        _openedAvatars = save.OpenedAvatars;
        _openedArenaItems = save.OpenedArenaItems;
        _xp = save.XP;
        // With the testing flag set, the value from the inspector wins over the saved one.
        if(!SetCoinsAmount)
            _currency1 = save.Currency1;
        if(!SetNotesAmount)
            _currency2 = save.Currency2;
        _numberOfNitros = save.NumberOfNitros;
        _numberOfTNTs = save.NumberOfTNTs;
        _ramp = save.Ramp;
        _ownedRamp = save.OwnedRamp;
        PreviousXP = _xp;
        AwardedStars = save.AwardedStars;

        if (!PlayWithSpecificVehicle)
        {
            CurrentVehicle = save.CurrentVehicle;
            CurrentSkin = save.CurrentSkin;
        }

        CountryCode = save.CountryCode;
        SFXVolume = save.SFXVolume;
        MusicVolume = save.MusicVolume;
        masterMixer.SetFloat("SFXVolume", linearToDecibel(SFXVolume));
        masterMixer.SetFloat("MusicVolume", linearToDecibel(MusicVolume));
        masterMixer.SetFloat("GamePlaySFX", linearToDecibel(SFXVolume));
        masterMixer.SetFloat("GamePlayMusik", linearToDecibel(MusicVolume));
        Hoardings = save.Hoardings;
        TierLower = save.TierLower;
        TierUpper = save.TierUpper;
        CrowdLevel = save.CrowdLevel;
        StadiumRoof = save.StadiumRoof;
        AnnouncerType = save.AnnouncerType;
        CanViewShop = save.CanViewShop;
        CanViewGarage = save.CanViewGarage;
        CanViewArena = save.CanViewArena;
        CanViewMultiplayer = save.CanViewMultiplayer;
        CanViewChallenges = save.CanViewChallenges;
        HasViewedShop = save.HasViewedShop;
        HasViewedGarage = save.HasViewedGarage;
        HasViewedArena = save.HasViewedArena;
        HasViewedMultiplayer = save.HasViewedMultiplayer;
        HasViewedChallenges = save.HasViewedChallenges;
        HasChangedName = save.HasChangedName;
        CurrentTutorialStage = save.CurrentTutorialStage;

        // Tutorial state resolves in layers: stage None means seen, and otherwise the saved flag
        // is used. TestTutorial then forces false, and SkipTutorial comes last, so it wins over
        // TestTutorial and opens every screen.
        if (CurrentTutorialStage == TutorialStages.None)
        {
            TutorialSeen = true;
        }
        else
        {
            TutorialSeen = save.TutorialSeen;
        }

        if (TestTutorial)
        {
            TutorialSeen = false;
        }
        else if (CurrentTutorialStage != TutorialStages.None)
        {
            TutorialSeen = save.TutorialSeen;
        }

        if (SkipTutorial)
        {
            TutorialSeen = true;
            CurrentTutorialStage = TutorialStages.None;

            CanViewShop = true;
            CanViewGarage = true;
            CanViewArena = true;
            CanViewMultiplayer = true;
            CanViewChallenges = true;
            HasChangedName = true;

            HasViewedShop = true;
            HasViewedGarage = true;
            HasViewedArena = true;
            HasViewedMultiplayer = true;
            HasViewedChallenges = true;
        }

        // An empty owned-vehicle array also counts as default data. A null array makes the ?.
        // comparison null == 0, which is false, so null is handled later by the SaveArray null
        // check instead.
        if (save.OwnedVehicles.SaveArray?.Length == 0)
            saveContainsDefaultData = true;

        // Each container is rebuilt from scratch for a default save or one missing its data;
        // otherwise it is loaded from its saved form.
        if (saveContainsDefaultData || string.IsNullOrEmpty(save.ChallengeMaster))
            ChallengeMaster.Create();
        else
            ChallengeMaster.Load(save.ChallengeMaster);

        if (saveContainsDefaultData || save.RecordsData.SaveArray == null)
            RecordsData.Create();
        else
            RecordsData.Load(save.RecordsData);

        if (saveContainsDefaultData || save.OwnedVehicles.SaveArray == null)
            OwnedVehicles.Create();
        else
            OwnedVehicles.Load(save.OwnedVehicles);

        if (saveContainsDefaultData || save.Stats.SaveArray == null)
            Stats.Create();
        else
            Stats.Load(save.Stats);
    }

    /// <summary>
    /// Creates MaxLevel fresh entries and unlocks the first. A MaxLevel of 0 would make the index-0
    /// write throw.
    /// </summary>
    private void createLevelData()
    {
        _levelDataLookUp = new LevelData[MaxLevel];

        for (int i = 0; i != MaxLevel; ++i)
        {
            _levelDataLookUp[i] = new LevelData();
        }

        //First is always unlocked
        _levelDataLookUp[0].IsUnlocked = true;

        if (UnlockAllLevels)
        {
            for (int i = 0; i != MaxLevel; ++i)
            {
                _levelDataLookUp[i].IsUnlocked = true;
            }
        }
    }

    private GameSaveManager _gameSaveManager;

    #region Prefs

    /// <summary>
    /// Converts linear volume to decibels with 20·log10. For example, 1 gives 0 dB, 0.5 gives about
    /// -6.02 dB and 0.1 gives -20 dB. Zero would give negative infinity, so it is replaced by -144
    /// dB.
    /// </summary>
    private float linearToDecibel(float linear)
    {
        float dB;

        if (linear != 0)
            dB = 20.0f * Mathf.Log10(linear);
        else
            dB = -144.0f;

        return dB;
    }

    private int[] _ownedRamp;

    #endregion Prefs
}

/// <summary>
/// Daily reward timing kept in PlayerPrefs under fixed keys, so every instance shares the same
/// values.
/// </summary>
public class DailyRewardTimer
{
    public DateTime LastClaim
    {
        // When no value is stored, the getter returns yesterday's UTC date. Assigning any value
        // records today's UTC date.
        get => PlayerPrefsUtility.GetDateTime("LastClaimDailyReward", DateTime.UtcNow.AddDays(-1).Date);
        set => PlayerPrefsUtility.SetDateTime("LastClaimDailyReward", DateTime.UtcNow.Date);
    }

    public DateTime BrakeTime
    {
        // When no value is stored, the getter returns tomorrow's UTC date. Assigning any value
        // records tomorrow's UTC date.
        get => PlayerPrefsUtility.GetDateTime("BrakeTimeClaimDailyReward", DateTime.UtcNow.AddDays(1).Date);
        set => PlayerPrefsUtility.SetDateTime("BrakeTimeClaimDailyReward", DateTime.UtcNow.AddDays(1).Date);
    }

    public int Combo
    {
        // Reads 0 when the key has never been set.
        get => PlayerPrefs.GetInt("ComboDailyReward");
        set
        {
            // Values above 24 are stored as 20. For example, assigning 25 saves 20, while 24 is
            // saved unchanged.
            if (value > 24)
            {
                value = 20;
            }
            PlayerPrefs.SetInt("ComboDailyReward", value);
        }
    }
}
