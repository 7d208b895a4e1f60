/*
 * Keeps the player's GameSave in _currentSave and stores it in Unity PlayerPrefs, one key per
 * field. LoadPlayerLocal reads every key with a per-key default, decodes arrays and structs from
 * JSON, and returns _currentSave. SavePlayer writes the same fields back under the same key names.
 * The two methods must change together, because a key renamed on only one side silently loads its
 * default. A version number and a hash of the save are stored next to the data.
 */
using Newtonsoft.Json;
using Script.Base;
using UnityEngine;

namespace Script.Services
{
    public class GameSaveManager : Manager<GameSaveManager>
    {
        public GameSave CurrentSave => _currentSave;

        [SerializeField] private GameSave _currentSave;
        /// <summary>
        /// This only round-trips through the SaveVersion key; no code in this class changes its
        /// value.
        /// </summary>
        [SerializeField] private int _saveVersion;
        /// <summary>
        /// After SavePlayer this holds _currentSave.GetHashCode(); after LoadPlayerLocal it holds
        /// the stored value, or 0 if none was saved.
        /// </summary>
        [SerializeField] private int _saveHash;
        
        protected override void Init(Context context)
        {
           
            
        }
        public GameSave LoadPlayerLocal()
        {
            Debug.Log("GameSaveManager::LoadPlayerLocal");

            // The defaults are what a first run gets. For example: 15 nitros, ramp 1 owned as [1],
            // crowd level 4, both volumes at 1, Rodge_Larger as the vehicle and en as the country
            // code.
            _currentSave.PlayerName = PlayerPrefs.GetString("PlayerName", "");
            _currentSave.SocialId = PlayerPrefs.GetString("SocialId", "");
            _currentSave.Rank = PlayerPrefs.GetInt("Rank", 0);
            _currentSave.XP = PlayerPrefs.GetInt("XP", 0);
            _currentSave.Currency1 = PlayerPrefs.GetInt("Currency1", 0);
            _currentSave.Currency2 = PlayerPrefs.GetInt("Currency2", 0);
            _currentSave.CurrentAvatar = PlayerPrefs.GetInt("CurrentAvatar", 0);
            _currentSave.NumberOfNitros = PlayerPrefs.GetInt("NumberOfNitros", 15);
            _currentSave.NumberOfTNTs = PlayerPrefs.GetInt("NumberOfTNTs", 0);
            _currentSave.Ramp = PlayerPrefs.GetInt("Ramp", 1);
            // OwnedRamp is kept as a Json.NET int array, so the default text "[1]" decodes to a
            // one-element array holding 1.
            _currentSave.OwnedRamp = JsonConvert.DeserializeObject<int[]>(PlayerPrefs.GetString("OwnedRamp", "[1]"));
            _currentSave.AwardedStars = PlayerPrefs.GetInt("AwardedStars", 0);
            // Enums and bools go through PlayerPrefsUtility, because PlayerPrefs itself stores
            // only int, float and string values.
            _currentSave.CurrentVehicle = PlayerPrefsUtility.GetEnum<Vehicles>("CurrentVehicle", Vehicles.Rodge_Larger);
            _currentSave.CurrentSkin = PlayerPrefs.GetInt("CurrentSkin", 0);
            _currentSave.CountryCode = PlayerPrefsUtility.GetEnum("CountryCode", DataManager.CountryCodes.en);
            _currentSave.SFXVolume = PlayerPrefs.GetFloat("SFXVolume", 1);
            _currentSave.MusicVolume = PlayerPrefs.GetFloat("MusicVolume", 1);
            _currentSave.Hoardings = PlayerPrefs.GetInt("Hoardings", 0);
            _currentSave.TierLower = PlayerPrefs.GetInt("TierLower", 0);
            _currentSave.TierUpper = PlayerPrefs.GetInt("TierUpper", 0);
            _currentSave.CrowdLevel = PlayerPrefs.GetInt("CrowdLevel", 4);
            _currentSave.StadiumRoof = PlayerPrefs.GetInt("StadiumRoof", 0);
            _currentSave.AnnouncerType = PlayerPrefs.GetInt("AnnouncerType", 0);
            _currentSave.TutorialSeen = PlayerPrefsUtility.GetBool("TutorialSeen", false);
            _currentSave.CurrentTutorialStage = PlayerPrefsUtility.GetEnum("CurrentTutorialStage", DataManager.TutorialStages.Level1);
            _currentSave.CanViewShop = PlayerPrefsUtility.GetBool("CanViewShop", false);
            _currentSave.CanViewGarage = PlayerPrefsUtility.GetBool("CanViewGarage", false);
            _currentSave.CanViewArena = PlayerPrefsUtility.GetBool("CanViewArena", false);
            _currentSave.CanViewMultiplayer = PlayerPrefsUtility.GetBool("CanViewMultiplayer", false);
            _currentSave.CanViewChallenges = PlayerPrefsUtility.GetBool("CanViewChallenges", false);
            _currentSave.HasViewedShop = PlayerPrefsUtility.GetBool("HasViewedShop", false);
            _currentSave.HasViewedGarage = PlayerPrefsUtility.GetBool("HasViewedGarage", false);
            _currentSave.HasViewedArena = PlayerPrefsUtility.GetBool("HasViewedArena", false);
            _currentSave.HasViewedMultiplayer = PlayerPrefsUtility.GetBool("HasViewedMultiplayer", false);
            _currentSave.HasViewedChallenges = PlayerPrefsUtility.GetBool("HasViewedChallenges", false);
            _currentSave.HasChangedName = PlayerPrefsUtility.GetBool("HasChangedName", false);

            // These keys have no default. A missing or empty value leaves the matching field as it
            // already was in _currentSave rather than clearing it.
            var ownedAvatarsJson = PlayerPrefs.GetString("OwnedAvatars");
            if (!string.IsNullOrEmpty(ownedAvatarsJson))
            {
                _currentSave.OpenedAvatars = JsonConvert.DeserializeObject<int[]>(ownedAvatarsJson);
            }
            
            var ownedArenaDataJson = PlayerPrefs.GetString("ownedArenaData");
            if (!string.IsNullOrEmpty(ownedArenaDataJson))
            {
                _currentSave.OpenedArenaItems = JsonConvert.DeserializeObject<int[]>(ownedArenaDataJson);
            }
            
            var recordsDataJson = PlayerPrefs.GetString("RecordsData");
            if (!string.IsNullOrEmpty(recordsDataJson))
            {
                // RecordsData, OwnedVehicles and Stats use Unity's JsonUtility, while the int
                // arrays use Json.NET. SavePlayer writes each one with the same serializer, so it
                // reads back.
                _currentSave.RecordsData = JsonUtility.FromJson<RecordsSaveDataStruct>(recordsDataJson);
            }
            
            var challengeMasterString = PlayerPrefs.GetString("ChallengeMaster");
            if (!string.IsNullOrEmpty(challengeMasterString))
            {
                // ChallengeMaster is kept as raw text and is not decoded here.
                _currentSave.ChallengeMaster = challengeMasterString;
            }
            var ownedVehiclesJson = PlayerPrefs.GetString("OwnedVehicles");
            if (!string.IsNullOrEmpty(ownedVehiclesJson))
            {
                _currentSave.OwnedVehicles = JsonUtility.FromJson<VehicleOwnedSaveDataStruct>(ownedVehiclesJson);
            }

            var statsJson = PlayerPrefs.GetString("Stats");
            if (!string.IsNullOrEmpty(statsJson))
            {
                _currentSave.Stats = JsonUtility.FromJson<RecordsSaveDataStruct>(statsJson);
            }

            _saveVersion = PlayerPrefs.GetInt("SaveVersion", 0);
            _saveHash = PlayerPrefs.GetInt("SaveHash", 0);

            return _currentSave;
        }
        
        public void SyncSave(System.Action<bool> callback)
        {
            Debug.Log("GameSaveManager:: SyncSave - ERROR?");
        }
        
        /// <summary>
        /// Writes each field under the key LoadPlayerLocal reads it from, including the
        /// JSON-encoded arrays and structs.
        /// </summary>
        public void SavePlayer()
        {
            PlayerPrefs.SetString("PlayerName", _currentSave.PlayerName);
            PlayerPrefs.SetString("SocialId", _currentSave.SocialId);
            PlayerPrefs.SetInt("Rank", _currentSave.Rank);
            PlayerPrefs.SetInt("XP", _currentSave.XP);
            PlayerPrefs.SetInt("Currency1", _currentSave.Currency1);
            PlayerPrefs.SetInt("Currency2", _currentSave.Currency2);
            PlayerPrefs.SetInt("NumberOfNitros", _currentSave.NumberOfNitros);
            PlayerPrefs.SetInt("NumberOfTNTs", _currentSave.NumberOfTNTs);
            PlayerPrefs.SetInt("Ramp", _currentSave.Ramp);
            PlayerPrefs.SetString("OwnedRamp", JsonConvert.SerializeObject(_currentSave.OwnedRamp));
            PlayerPrefs.SetInt("AwardedStars", _currentSave.AwardedStars);
            PlayerPrefs.SetInt("CurrentAvatar", _currentSave.CurrentAvatar);
            PlayerPrefsUtility.SetEnum("CurrentVehicle", _currentSave.CurrentVehicle);
            PlayerPrefs.SetInt("CurrentSkin", _currentSave.CurrentSkin);
            PlayerPrefsUtility.SetEnum("CountryCode", _currentSave.CountryCode);
            PlayerPrefs.SetFloat("SFXVolume", _currentSave.SFXVolume);
            PlayerPrefs.SetFloat("MusicVolume", _currentSave.MusicVolume);
            PlayerPrefs.SetInt("Hoardings", _currentSave.Hoardings);
            PlayerPrefs.SetInt("TierLower", _currentSave.TierLower);
            PlayerPrefs.SetInt("TierUpper", _currentSave.TierUpper);
            PlayerPrefs.SetInt("CrowdLevel", _currentSave.CrowdLevel);
            PlayerPrefs.SetInt("StadiumRoof", _currentSave.StadiumRoof);
            PlayerPrefs.SetInt("AnnouncerType", _currentSave.AnnouncerType);
            PlayerPrefsUtility.SetBool("TutorialSeen", _currentSave.TutorialSeen);
            PlayerPrefsUtility.SetEnum("CurrentTutorialStage", _currentSave.CurrentTutorialStage);
            PlayerPrefsUtility.SetBool("CanViewShop", _currentSave.CanViewShop);
            PlayerPrefsUtility.SetBool("CanViewGarage", _currentSave.CanViewGarage);
            PlayerPrefsUtility.SetBool("CanViewArena", _currentSave.CanViewArena);
            PlayerPrefsUtility.SetBool("CanViewMultiplayer", _currentSave.CanViewMultiplayer);
            PlayerPrefsUtility.SetBool("CanViewChallenges", _currentSave.CanViewChallenges);
            PlayerPrefsUtility.SetBool("HasViewedShop", _currentSave.HasViewedShop);
            PlayerPrefsUtility.SetBool("HasViewedGarage", _currentSave.HasViewedGarage);
            PlayerPrefsUtility.SetBool("HasViewedArena", _currentSave.HasViewedArena);
            PlayerPrefsUtility.SetBool("HasViewedMultiplayer", _currentSave.HasViewedMultiplayer);
            PlayerPrefsUtility.SetBool("HasViewedChallenges", _currentSave.HasViewedChallenges);
            PlayerPrefsUtility.SetBool("HasChangedName", _currentSave.HasChangedName);
            PlayerPrefs.SetString("OwnedAvatars", JsonConvert.SerializeObject(_currentSave.OpenedAvatars));
            PlayerPrefs.SetString("ownedArenaData", JsonConvert.SerializeObject(_currentSave.OpenedArenaItems));
            string recordsJson = JsonUtility.ToJson(_currentSave.RecordsData);
            PlayerPrefs.SetString("RecordsData", recordsJson);

            PlayerPrefs.SetString("ChallengeMaster", _currentSave.ChallengeMaster);

            string vehicleOwnedJson = JsonUtility.ToJson(_currentSave.OwnedVehicles);
            PlayerPrefs.SetString("OwnedVehicles", vehicleOwnedJson);

            string statsJson = JsonUtility.ToJson(_currentSave.Stats);
            PlayerPrefs.SetString("Stats", statsJson);
            // The hash of _currentSave is taken after every field has been written and is stored
            // with SaveVersion. LoadPlayerLocal reads both back into the private fields.
            _saveHash = _currentSave.GetHashCode();
            PlayerPrefs.SetInt("SaveVersion", _saveVersion);
            PlayerPrefs.SetInt("SaveHash", _saveHash);
        }
        
        public void SavePlayerToSever(System.Action<bool> callback)
        {
            Debug.Log("GameSaveManager:: SavePlayerToSever - ERROR?");
        }
    }
}
