/*
 * Holds a player's saved profile as a serializable data object: identity, progression, currencies,
 * consumables, owned content, arena dressing, audio levels, tutorial and menu-visibility flags,
 * and record structures. Several fields start with non-default values, such as eight opened
 * avatars, fifteen nitros and ramp 1 owned, which apply to any new instance before data is put
 * into it. GetHashCode folds every field into one integer by repeated multiply-and-XOR.
 */
using System;
using Utils;

namespace Script.Services
{
    [Serializable]
    public class GameSave
    {
        public string SocialId;
        public string PlayerName;
        public int CurrentAvatar;
        /// <summary>
        /// Avatars 0 to 7 are open from the start, and arena item 30 is the only opened arena item.
        /// </summary>
        public int[] OpenedAvatars = {0, 1, 2, 3, 4, 5, 6, 7};
        public int[] OpenedArenaItems = {30};
        public int Rank;
        public int XP;
        public int Currency1;
        public int Currency2;
        public int NumberOfNitros = 15;
        public int NumberOfTNTs;
        public int Ramp = 1;
        public int[] OwnedRamp = {1};
        public int AwardedStars;
        public Vehicles CurrentVehicle;
        public int CurrentSkin;
        public float SFXVolume;
        public float MusicVolume;
        public int Hoardings;
        public int TierLower;
        public int TierUpper;
        public int StadiumRoof;
        public int CrowdLevel;
        public int AnnouncerType;
        public DataManager.CountryCodes CountryCode;
        public bool TutorialSeen;
        public DataManager.TutorialStages CurrentTutorialStage;
        public bool CanViewShop;
        public bool CanViewGarage;
        public bool CanViewArena;
        public bool CanViewMultiplayer;
        public bool CanViewChallenges;
        public bool HasViewedShop;
        public bool HasViewedGarage;
        public bool HasViewedArena;
        public bool HasViewedMultiplayer;
        public bool HasViewedChallenges;
        public bool HasChangedName;
        public RecordsSaveDataStruct RecordsData;
        public string ChallengeMaster;
        public VehicleOwnedSaveDataStruct  OwnedVehicles;
        public RecordsSaveDataStruct Stats;

        /// <summary>
        /// Each step multiplies the running value by 397 and XORs in the next field, and overflow
        /// wraps in the default unchecked context. Starting with a null SocialId and PlayerName,
        /// both of which give 0, Rank 3 gives 3; XP 5 then gives 3*397 = 1191, and 1191 ^ 5 = 1186.
        /// Field order matters, because swapping two fields changes the result.
        /// </summary>
        public override int GetHashCode()
        {
            // Null strings contribute 0 rather than throwing.
            var hashCode = (SocialId != null ? SocialId.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (PlayerName != null ? PlayerName.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ Rank;
            hashCode = (hashCode * 397) ^ XP;
            hashCode = (hashCode * 397) ^ Currency1;
            hashCode = (hashCode * 397) ^ Currency2;
            hashCode = (hashCode * 397) ^ NumberOfNitros;
            // Only the number of owned ramps is mixed in, so two saves owning different ramps of
            // the same count hash alike. OwnedRamp must not be null here.
            hashCode = (hashCode * 397) ^ OwnedRamp.Length;
            hashCode = (hashCode * 397) ^ NumberOfTNTs;
            hashCode = (hashCode * 397) ^ Ramp;
            hashCode = (hashCode * 397) ^ AwardedStars;
            hashCode = (hashCode * 397) ^ (int) CurrentVehicle;
            hashCode = (hashCode * 397) ^ CurrentSkin;
            hashCode = (hashCode * 397) ^ SFXVolume.GetHashCode();
            hashCode = (hashCode * 397) ^ MusicVolume.GetHashCode();
            hashCode = (hashCode * 397) ^ Hoardings;
            hashCode = (hashCode * 397) ^ TierLower;
            hashCode = (hashCode * 397) ^ TierUpper;
            hashCode = (hashCode * 397) ^ StadiumRoof;
            hashCode = (hashCode * 397) ^ CrowdLevel;
            hashCode = (hashCode * 397) ^ AnnouncerType;
            hashCode = (hashCode * 397) ^ (int) CountryCode;
            hashCode = (hashCode * 397) ^ TutorialSeen.GetHashCode();
            hashCode = (hashCode * 397) ^ (int) CurrentTutorialStage;
            hashCode = (hashCode * 397) ^ CanViewShop.GetHashCode();
            hashCode = (hashCode * 397) ^ CanViewGarage.GetHashCode();
            hashCode = (hashCode * 397) ^ CanViewArena.GetHashCode();
            hashCode = (hashCode * 397) ^ CanViewMultiplayer.GetHashCode();
            hashCode = (hashCode * 397) ^ CanViewChallenges.GetHashCode();
            hashCode = (hashCode * 397) ^ HasViewedShop.GetHashCode();
            hashCode = (hashCode * 397) ^ HasViewedGarage.GetHashCode();
            hashCode = (hashCode * 397) ^ HasViewedArena.GetHashCode();
            hashCode = (hashCode * 397) ^ HasViewedMultiplayer.GetHashCode();
            hashCode = (hashCode * 397) ^ HasViewedChallenges.GetHashCode();
            hashCode = (hashCode * 397) ^ HasChangedName.GetHashCode();
            hashCode = (hashCode * 397) ^ RecordsData.GetHashCode();
            hashCode = (hashCode * 397) ^ (ChallengeMaster != null ? ChallengeMaster.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ OwnedVehicles.GetHashCode();
            hashCode = (hashCode * 397) ^ Stats.GetHashCode();
            hashCode = (hashCode * 397) ^ CurrentAvatar.GetHashCode();
            // The arrays go through GetSequenceHashCode from Utils instead of using their
            // reference hash.
            hashCode = (hashCode * 397) ^ OpenedAvatars.GetSequenceHashCode();
            hashCode = (hashCode * 397) ^ OpenedArenaItems.GetSequenceHashCode();
            return hashCode;
        }
    }
}
