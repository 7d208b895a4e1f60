/*
 * Tracks the player's three active tiered challenges and a social tier, counts gameplay events
 * toward them, and grants XP when one is finished. At Start it builds description and target
 * tables indexed by enum value. It then loads the current challenges and saved progress from
 * DataManager and sets monitoring flags for the event kinds those challenges use. Gameplay code
 * calls the public event methods, and the static LevelCompleteDisplayHandler.OnBonusEarned event
 * reaches bonusEarned by bonus name. Each path checks CanViewChallenges and its flag before
 * calling updateProgress or updateProgressWithValue. Those helpers advance the first matching
 * tier, clamp at the target, hand progress to ChallengeMaster and fire a one-time completion
 * reward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Script.Data.Challenges;
using Script.GamePlay.HUD;
using Script.UI.PlayerXPBar;
using Script.UI;
using Script.GamePlay;
using TMPro;

namespace Script
{
    /// <summary>
    /// Start overwrites CurrentTier1 to CurrentTier3, their descriptions, targets and progress from
    /// saved data. CurrentTierS, TierSProgress and CountryOfOrigin are never set in this class and
    /// keep whatever value they are given from outside.
    /// </summary>
    public class ChallengeHandler : MonoBehaviour
    {

        /// <summary>
        /// The active challenge in each tier. Its integer value is used directly as an index into
        /// the text and target lists, so it must fall inside those lists.
        /// </summary>
        public Tier1 CurrentTier1;
        public Tier2 CurrentTier2;
        public Tier3 CurrentTier3;
        public TierS CurrentTierS;

        /// <summary>
        /// Text of each active challenge, read from the lookup tables in Start and passed to the
        /// notification bar when that tier completes.
        /// </summary>
        public string Tier1Description;
        public string Tier2Description;
        public string Tier3Description;
        public string TierSDescription;

        /// <summary>
        /// Goal for each active challenge. The progress helpers treat reaching it as completion and
        /// never store progress above it.
        /// </summary>
        public int Tier1Target;
        public int Tier2Target;
        public int Tier3Target;
        public int TierSTarget;

        /// <summary>
        /// Running count toward each target, loaded from saved data and handed back to
        /// ChallengeMaster after every change. TierSProgress only changes inside
        /// UpdateSocialProgress.
        /// </summary>
        public int Tier1Progress;
        public int Tier2Progress;
        public int Tier3Progress;
        public int TierSProgress;

        /// <summary>
        /// These completion flags are static, so they are shared by every instance and outlive
        /// scene loads. populateTiers and populateSocialTier recompute them from progress and
        /// target, and the tier completion methods set them so a reward is granted once.
        /// </summary>
        public static bool _tier1Complete;
        public static bool _tier2Complete;
        public static bool _tier3Complete;
        public static bool _TierSComplete;

        /// <summary>
        /// Maps from enum value to display text, built in Start. Each key is the enum cast from its
        /// list index.
        /// </summary>
        private Dictionary<Tier1, string> _tier1LookUp;
        private Dictionary<Tier2, string> _tier2LookUp;
        private Dictionary<Tier3, string> _tier3LookUp;
        private Dictionary<TierS, string> _TierSLookUp;

        /// <summary>
        /// Description lists. The position of each entry must equal the numeric value of the enum
        /// member it describes.
        /// </summary>
        private List<string> _tier1Text;
        private List<string> _tier2Text;
        private List<string> _tier3Text;
        private List<string> _TierSText;

        /// <summary>
        /// Target lists in the same order as the description lists, so index n gives the goal for
        /// the text at index n.
        /// </summary>
        private List<int> _tier1TargetAmount;
        private List<int> _tier2TargetAmount;
        private List<int> _tier3TargetAmount;
        private List<int> _tierSTargetAmount;

        /// <summary>
        /// Country code of the car in use. The driving, star and 100% handlers only act on "US",
        /// "UK", "FR", "DE" and "IT". Any other value, null included, matches no case and counts
        /// nothing.
        /// </summary>
        public string CountryOfOrigin;

        /// <summary>
        /// One flag per event kind, set true in setFlags when any active challenge can use that
        /// event. While a flag is false its handler skips the update, so nothing counts before
        /// Start has run.
        /// </summary>
        private bool _monitoring_Nitro = false;
        private bool _monitoring_Explosions = false;
        private bool _monitoring_Stars = false;
        private bool _monitoring_100Percentages = false;
        private bool _monitoring_Bonuses = false;
        private bool _monitoring_JumpHeight = false;
        private bool _monitoring_drivingDistance = false;
        private bool _monitoring_concreteMixers = false;
        private bool _monitoring_buyingCars = false;
        private bool _monitoring_JumpDistance = false;
        private bool _monitoring_Purist = false;
        private bool _monitoring_FullHouse = false;
        private bool _monitoring_wickedRotation = false;
        private bool _monitoring_awesomeRotation = false;
        private bool _monitoring_megaRotation = false;
        private bool _monitoring_wheelOnFire = false;
        private bool _monitoring_destroyedCars = false;
        private bool _monitoring_100WithExplosions = false;
        private bool _monitoring_happyLanding = false;
        private bool _monitoring_OnFire = false;

        /// <summary>
        /// Singleton reference assigned in Awake; callers reach the handler through it rather than
        /// through a scene lookup.
        /// </summary>
        public static ChallengeHandler Instance { get; private set; }

        private void Awake()
        {
            //See if we have any other instances of this manager in the scene
            if(Instance == null)
            {
                // The first instance claims the singleton and is kept across scene loads, so
                // challenge state lives beyond a single level.
                Instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                // A later copy, such as one placed in a reloaded scene, removes its own game
                // object so that only one handler counts events.
                if(Instance != this)
                {
                    Destroy(gameObject);
                    return;
                }
            }
            
        }
        // Start is called before the first frame update
        void Start()
        {
            // populateTiers must run before setFlags, because it sets CurrentTier1 to CurrentTier3
            // and the flags are derived from them. populateSocialTier uses CurrentTierS as it
            // already stands.
            populateTiers();
            populateSocialTier();
            setFlags();
        }

        void OnEnable()
        {
            // Bonuses announced by the level-complete display arrive at bonusEarned by name.
            // OnDisable removes the same handler so the static event does not keep calling a
            // disabled component.
            LevelCompleteDisplayHandler.OnBonusEarned += bonusEarned;
        }

        void OnDisable()
        {
            LevelCompleteDisplayHandler.OnBonusEarned -= bonusEarned;
        }

        public void NitroUsed()
        {
            // The analytics event is sent before the challenge checks, so nitro use is logged even
            // when challenges are hidden or no nitro challenge is active.
            AnalyticsHandler.Instance.Log("NitroUsed", "LevelNumber",DataManager.Data.Level.ToString());
            //Check that we are actually monitoring nitro
            if (DataManager.Data.CanViewChallenges)
            {
                if (_monitoring_Nitro)
                {
                    // Adds one to whichever tier holds a nitro challenge. For example, with
                    // Use15Nitro in tier 2 at progress 14 and a target of 15, this call completes
                    // it.
                    updateProgress(Tier1.Use10Nitro, Tier2.Use15Nitro, Tier3.Use20Nitro);
                }
            }
        }

        /// <summary>
        /// Public counterpart to the event-driven bonusEarned handler; each call counts one bonus
        /// toward the earn-bonuses challenges.
        /// </summary>
        public void BonusEarned()
        {
            if (DataManager.Data.CanViewChallenges)
            {
                if (_monitoring_Bonuses)
                {
                    updateProgress(Tier1.Earn5Bonuses, Tier2.Earn7Bonuses, Tier3.Earn10Bonuses);
                }
            }
        }

        /// <summary>
        /// Each purchase counts one toward the buy-car challenges of whichever tier holds one.
        /// </summary>
        public void VehicleBought()
        {
            if (DataManager.Data.CanViewChallenges)
            {
                if (_monitoring_buyingCars)
                {
                    updateProgress(Tier1.BuyACar, Tier2.Buy2Cars, Tier3.Buy3Cars);
                }
            }
        }

        /// <summary>
        /// Counts one tyre-on-fire event. This is a direct call, separate from the On Fire bonus
        /// name handled in bonusEarned.
        /// </summary>
        public void WheelOnFire()
        {
            if (DataManager.Data.CanViewChallenges)
            {
                if (_monitoring_wheelOnFire)
                {
                    updateProgress(Tier1.Get1TyreOnFire, Tier2.Get5TyreOnFire, Tier3.Get10TyreOnFire);
                }
            }
        }

        /// <summary>
        /// Advances the same on-fire challenges as onFireBonusEarned, but leaves SocialMessage
        /// unchanged.
        /// </summary>
        public void OnFire()
        {
            if (DataManager.Data.CanViewChallenges)
            {
                if (_monitoring_OnFire)
                {
                    updateProgress(Tier1.Get1OnFire, Tier2.Get5OnFire, Tier3.Get10OnFire);
                }
            }
        }

        /// <summary>
        /// Advances the same challenges as concreteMixerExploded, which the Concrete Destruction
        /// Bonus name reaches, so either path adds one to a concrete-mixer challenge.
        /// </summary>
        public void ConcreteMixerDestroyed()
        {
            if (DataManager.Data.CanViewChallenges)
            {
                if (_monitoring_concreteMixers)
                {
                    updateProgress(Tier1.Explode1ConcreteMixer, Tier2.Explode3ConcreteMixer, Tier3.Explode5ConcreteMixer);
                }
            }
        }

        public void StackCarsDestroyed(int value)
        {
            // The destroyed count is logged before the challenge checks, so it is recorded even
            // when challenges are hidden.
            AnalyticsHandler.Instance.Log("StackCarDestroyed", "Amount", value.ToString());
            if (DataManager.Data.CanViewChallenges)
            {
                if (_monitoring_destroyedCars)
                {
                    // value is added in one step, so a single call can finish a challenge. With
                    // progress 90, target 100 and value 15, progress reaches 105 and is stored as
                    // 100.
                    updateProgressWithValue(Tier1.Destroy50StackCars, Tier2.Destroy75StackCars, Tier3.Destroy100StackCars, value);
                }
            }
        }

        /// <summary>
        /// A direct call that counts one step toward the 100%-with-explosions challenges. It is
        /// separate from the Shock and Awe loop in bonusEarned, which feeds the same challenges.
        /// </summary>
        public void HundredPercentAndExplosions()
        {
            if (DataManager.Data.CanViewChallenges)
            {
                if (_monitoring_100WithExplosions)
                {
                    updateProgress(Tier1.Get100WithExplosions, Tier2.Get100With2Explosions, Tier3.Get100With3Explosions);
                }
            }
        }


        public void JumpHeight(float flyingHeight)
        {
            if (DataManager.Data.CanViewChallenges)
            {
                if (_monitoring_JumpHeight)
                {
                    // The first branch counts any jump while tier 1 holds Jump50m, without looking
                    // at flyingHeight. The second needs at least 75 with Jump75m in tier 2, and
                    // the third needs at least 100. Every branch passes the same three jump
                    // challenges, so updateProgress decides which tier advances. A jump under 100
                    // that matches neither earlier case counts nothing.
                    if (CurrentTier1 == Tier1.Jump50m)
                    {
                        updateProgress(Tier1.Jump50m, Tier2.Jump75m, Tier3.Jump100m);
                    }
                    else if (flyingHeight >= 75f && CurrentTier2 == Tier2.Jump75m)
                    {
                        updateProgress(Tier1.Jump50m, Tier2.Jump75m, Tier3.Jump100m);
                    }
                    else if (flyingHeight >= 100f)
                    {
                        updateProgress(Tier1.Jump50m, Tier2.Jump75m, Tier3.Jump100m);
                    }
                }
            }
        }

        public void JumpDistance(float jumpingDistance)
        {
            if (DataManager.Data.CanViewChallenges)
            {
                if (_monitoring_JumpDistance)
                {
                    // Mathf.RoundToInt sends halfway values to the even integer, so 100.5 adds 100
                    // and 101.5 adds 102.
                    int distanceAmount = Mathf.RoundToInt(jumpingDistance);
                    // All three branches make the same call. The tier that gains the distance is
                    // chosen inside updateProgressWithValue, which tries tier 1, then tier 2, then
                    // tier 3.
                    if (CurrentTier1 == Tier1.Fly100m)
                    {
                        updateProgressWithValue(Tier1.Fly100m, Tier2.Fly150m, Tier3.Fly200m, distanceAmount);
                    }
                    else if (CurrentTier2 == Tier2.Jump75m)
                    {
                        updateProgressWithValue(Tier1.Fly100m, Tier2.Fly150m, Tier3.Fly200m, distanceAmount);
                    }
                    else
                    { 
                        updateProgressWithValue(Tier1.Fly100m, Tier2.Fly150m, Tier3.Fly200m, distanceAmount);
                    }
                }
            }
        }

        public void DrivingDistance(float distance)
        {
            if (DataManager.Data.CanViewChallenges)
            {
                if (_monitoring_drivingDistance)
                {
                    // Distance is divided by ten before rounding. A reported 2345 becomes 234.5,
                    // which rounds to the even 234, and that is the amount added to the driving
                    // target.
                    int distanceAmount = Mathf.RoundToInt(distance/10);

                    // Only the country of the current car can feed its own driving challenges;
                    // distance in an American car never counts toward a French one.
                    switch (CountryOfOrigin)
                    {
                        case "US":
                            // The pre-check confirms that one of this country's driving challenges
                            // is active in some tier. updateProgressWithValue then adds to the
                            // first of those tiers that matches.
                            if(CurrentTier1 == Tier1.Drive500American || CurrentTier2 == Tier2.Drive750American || CurrentTier3 == Tier3.Drive1000American)
                            {
                                updateProgressWithValue(Tier1.Drive500American, Tier2.Drive750American, Tier3.Drive1000American, distanceAmount);
                            }
                            break;

                        case "UK":
                            if (CurrentTier1 == Tier1.Drive500English || CurrentTier2 == Tier2.Drive750English || CurrentTier3 == Tier3.Drive1000English)
                            {
                                updateProgressWithValue(Tier1.Drive500English, Tier2.Drive750English, Tier3.Drive1000English, distanceAmount);
                            }
                            break;

                        case "FR":
                            if (CurrentTier1 == Tier1.Drive500French || CurrentTier2 == Tier2.Drive750French || CurrentTier3 == Tier3.Drive1000French)
                            {
                                updateProgressWithValue(Tier1.Drive500French, Tier2.Drive750French, Tier3.Drive1000French, distanceAmount);
                            }
                            break;

                        case "DE":
                            if (CurrentTier1 == Tier1.Drive500German || CurrentTier2 == Tier2.Drive750German || CurrentTier3 == Tier3.Drive1000German)
                            {
                                updateProgressWithValue(Tier1.Drive500German, Tier2.Drive750German, Tier3.Drive1000German, distanceAmount);
                            }
                            break;

                        case "IT":
                            if (CurrentTier1 == Tier1.Drive500Italian || CurrentTier2 == Tier2.Drive750Italian || CurrentTier3 == Tier3.Drive1000Italian)
                            {
                                updateProgressWithValue(Tier1.Drive500Italian, Tier2.Drive750Italian, Tier3.Drive1000Italian, distanceAmount);
                            }
                            break;
                    }
                }

            }
        }

        /// <summary>
        /// Each call counts one star, and CountryOfOrigin decides which country's star challenges
        /// may receive it.
        /// </summary>
        public void StarEarned()
        {
            if (DataManager.Data.CanViewChallenges)
            {
                if (_monitoring_Stars)
                {
                    // As in DrivingDistance, any country code outside the five cases counts
                    // nothing, even while _monitoring_Stars is true.
                    switch (CountryOfOrigin)
                    {
                        case "US":
                            if (CurrentTier1 == Tier1.Get10StarsAmerican || CurrentTier2 == Tier2.Get15StarsAmerican || CurrentTier3 == Tier3.Get20StarsAmerican)
                            {
                                updateProgress(Tier1.Get10StarsAmerican, Tier2.Get15StarsAmerican, Tier3.Get20StarsAmerican);
                            }
                            break;

                        case "UK":
                            if (CurrentTier1 == Tier1.Get10StarsEnglish || CurrentTier2 == Tier2.Get15StarsEnglish || CurrentTier3 == Tier3.Get20StarsEnglish)
                            {
                                updateProgress(Tier1.Get10StarsEnglish, Tier2.Get15StarsEnglish, Tier3.Get20StarsEnglish);
                            }
                            break;

                        case "FR":
                            if (CurrentTier1 == Tier1.Get10StarsFrench || CurrentTier2 == Tier2.Get15StarsFrench || CurrentTier3 == Tier3.Get20StarsFrench)
                            {
                                updateProgress(Tier1.Get10StarsFrench, Tier2.Get15StarsFrench, Tier3.Get20StarsFrench);
                            }
                            break;

                        case "DE":
                            if (CurrentTier1 == Tier1.Get10StarsGerman || CurrentTier2 == Tier2.Get15StarsGerman || CurrentTier3 == Tier3.Get20StarsGerman)
                            {
                                updateProgress(Tier1.Get10StarsGerman, Tier2.Get15StarsGerman, Tier3.Get20StarsGerman);
                            }
                            break;

                        case "IT":
                            if (CurrentTier1 == Tier1.Get10StarsItalian || CurrentTier2 == Tier2.Get15StarsItalian || CurrentTier3 == Tier3.Get20StarsItalian)
                            {
                                updateProgress(Tier1.Get10StarsItalian, Tier2.Get15StarsItalian, Tier3.Get20StarsItalian);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Each flag becomes true when tier 1, 2 or 3 holds a challenge that uses its event. In the
        /// if/else-if chains the tier 3 test runs only when tier 2 did not match, but both branches
        /// only ever set true, so the result equals an OR over the three tiers. Flags are computed
        /// from the current challenges and are not recomputed elsewhere, so changing a CurrentTier
        /// field later needs another call here.
        /// </summary>
        private void setFlags()
        {
            _monitoring_Nitro = CurrentTier1 == Tier1.Use10Nitro;
            if(CurrentTier2 == Tier2.Use15Nitro)
            {
                _monitoring_Nitro = true;
            }
            else if(CurrentTier3 == Tier3.Use20Nitro)
            {
                _monitoring_Nitro = true;
            }

            // _monitoring_Explosions follows the explode-cars challenges. bonusEarned also reads
            // this flag to decide whether Shock and Awe bonuses are counted.
            _monitoring_Explosions = CurrentTier1 == Tier1.Explode20Cars;
            if (CurrentTier2 == Tier2.Explode35Cars)
            {
                _monitoring_Explosions = true;
            }
            else if (CurrentTier3 == Tier3.Explode50Cars)
            {
                _monitoring_Explosions = true;
            }

            // A star challenge for any country turns the flag on; StarEarned then filters by
            // CountryOfOrigin.
            _monitoring_Stars = CurrentTier1 == Tier1.Get10StarsAmerican || CurrentTier1 == Tier1.Get10StarsEnglish || CurrentTier1 == Tier1.Get10StarsFrench || CurrentTier1 == Tier1.Get10StarsGerman || CurrentTier1 == Tier1.Get10StarsItalian;
            if(CurrentTier2 == Tier2.Get15StarsAmerican || CurrentTier2 == Tier2.Get15StarsEnglish || CurrentTier2 == Tier2.Get15StarsFrench || CurrentTier2 == Tier2.Get15StarsGerman || CurrentTier2 == Tier2.Get15StarsItalian)
            {
                _monitoring_Stars = true;
            }
            else if (CurrentTier3 == Tier3.Get20StarsAmerican || CurrentTier3 == Tier3.Get20StarsEnglish || CurrentTier3 == Tier3.Get20StarsFrench || CurrentTier3 == Tier3.Get20StarsGerman || CurrentTier3 == Tier3.Get20StarsItalian)
            {
                _monitoring_Stars = true;
            }

            // Same pattern for the 100% challenges; hundredPercentEarned applies the country
            // filter.
            _monitoring_100Percentages = CurrentTier1 == Tier1.Get100perAmerican || CurrentTier1 == Tier1.Get100perEnglish || CurrentTier1 == Tier1.Get100perFrench || CurrentTier1 == Tier1.Get100perGerman || CurrentTier1 == Tier1.Get100perItalian;
            if(CurrentTier2 == Tier2.Get100per2American || CurrentTier2 == Tier2.Get100per2English || CurrentTier2 == Tier2.Get100per2French || CurrentTier2 == Tier2.Get100per2German || CurrentTier2 == Tier2.Get100per2Italian)
            {
                _monitoring_100Percentages = true;
            }
            else if(CurrentTier3 == Tier3.Get100per3American || CurrentTier3 == Tier3.Get100per3English || CurrentTier3 == Tier3.Get100per3French || CurrentTier3 == Tier3.Get100per3German || CurrentTier3 == Tier3.Get100per3Italian)
            {
                _monitoring_100Percentages = true;
            }

            _monitoring_Bonuses = CurrentTier1 == Tier1.Earn5Bonuses || CurrentTier2 == Tier2.Earn7Bonuses || CurrentTier3 == Tier3.Earn10Bonuses;

            _monitoring_JumpHeight = CurrentTier1 == Tier1.Jump50m || CurrentTier2 == Tier2.Jump75m || CurrentTier3 == Tier3.Jump100m;

            // Same pattern for driving distance; DrivingDistance applies the country filter.
            _monitoring_drivingDistance = CurrentTier1 == Tier1.Drive500American || CurrentTier1 == Tier1.Drive500English || CurrentTier1 == Tier1.Drive500French || CurrentTier1 == Tier1.Drive500German || CurrentTier1 == Tier1.Drive500Italian;
            if(CurrentTier2 == Tier2.Drive750American || CurrentTier2 == Tier2.Drive750English || CurrentTier2 == Tier2.Drive750French || CurrentTier2 == Tier2.Drive750German || CurrentTier2 == Tier2.Drive750Italian)
            {
                _monitoring_drivingDistance = true;
            }
            else if(CurrentTier3 == Tier3.Drive1000American || CurrentTier3 == Tier3.Drive1000English || CurrentTier3 == Tier3.Drive1000French || CurrentTier3 == Tier3.Drive1000German || CurrentTier3 == Tier3.Drive1000Italian)
            {
                _monitoring_drivingDistance = true;
            }

            _monitoring_concreteMixers = CurrentTier1 == Tier1.Explode1ConcreteMixer || CurrentTier2 == Tier2.Explode3ConcreteMixer || CurrentTier3 == Tier3.Explode5ConcreteMixer;

            _monitoring_buyingCars = CurrentTier1 == Tier1.BuyACar || CurrentTier2 == Tier2.Buy2Cars || CurrentTier3 == Tier3.Buy3Cars;

            _monitoring_JumpDistance = CurrentTier1 == Tier1.Fly100m || CurrentTier2 == Tier2.Fly150m || CurrentTier3 == Tier3.Fly200m;

            // Flags for the bonus-driven challenges, each read by the matching private handler
            // that bonusEarned calls by bonus name.
            _monitoring_Purist = CurrentTier1 == Tier1.Get1Purist || CurrentTier2 == Tier2.Get5Purist || CurrentTier3 == Tier3.Get10Purist;
            _monitoring_FullHouse = CurrentTier1 == Tier1.Get1FullHouse || CurrentTier2 == Tier2.Get5FullHouse || CurrentTier3 == Tier3.Get10FullHouse;
            _monitoring_wickedRotation = CurrentTier1 == Tier1.Get1WickedRotation || CurrentTier2 == Tier2.Get5WickedRotation || CurrentTier3 == Tier3.Get10WickedRotation;
            _monitoring_awesomeRotation = CurrentTier1 == Tier1.Get1AwesomeRotation || CurrentTier2 == Tier2.Get5AwesomeRotation || CurrentTier3 == Tier3.Get10AwesomeRotation;
            _monitoring_megaRotation = CurrentTier1 == Tier1.Get1MegaRotation || CurrentTier2 == Tier2.Get5MegaRotation || CurrentTier3 == Tier3.Get10MegaRotation;
            _monitoring_wheelOnFire = CurrentTier1 == Tier1.Get1TyreOnFire || CurrentTier2 == Tier2.Get5TyreOnFire || CurrentTier3 == Tier3.Get10TyreOnFire;
            _monitoring_destroyedCars = CurrentTier1 == Tier1.Destroy50StackCars || CurrentTier2 == Tier2.Destroy75StackCars || CurrentTier3 == Tier3.Destroy100StackCars;
            _monitoring_100WithExplosions = CurrentTier1 == Tier1.Get100WithExplosions || CurrentTier2 == Tier2.Get100With2Explosions || CurrentTier3 == Tier3.Get100With3Explosions;
            _monitoring_happyLanding = CurrentTier1 == Tier1.Get3HappyLanding || CurrentTier2 == Tier2.Get5HappyLanding || CurrentTier3 == Tier3.Get10HappyLanding;
            _monitoring_OnFire = CurrentTier1 == Tier1.Get1OnFire || CurrentTier2 == Tier2.Get5OnFire || CurrentTier3 == Tier3.Get10OnFire;

        }

        /// <summary>
        /// Tries tier 1, then tier 2, then tier 3, and adds one only to the first tier whose
        /// current challenge equals the matching argument, so one call never advances two tiers. If
        /// tier 1 matches but is already complete, the call ends there and tier 2 is not tried. On
        /// reaching the target, progress is clamped and the completion method runs before the value
        /// is saved. Example: target 3 at progress 2 becomes 3, completes, then 3 is saved.
        /// </summary>
        private void updateProgress(Tier1 tier1, Tier2 tier2, Tier3 tier3)
        {
            if(CurrentTier1 == tier1)
            {
                if (!_tier1Complete)
                {
                    Tier1Progress++;
                    if (Tier1Progress >= Tier1Target)
                    {
                        Tier1Progress = Tier1Target;
                        tier1ChallengeComplete();
                    }
                    // ChallengeMaster receives the new count after every increment, including the
                    // one that completes the challenge.
                    DataManager.Data.ChallengeMaster.UpdateTier1Progress(Tier1Progress);
                    
                }
            }
            else if(CurrentTier2 == tier2)
            {
                if (!_tier2Complete)
                {
                    Tier2Progress++;
                    if (Tier2Progress >= Tier2Target)
                    {
                        Tier2Progress = Tier2Target;
                        tier2ChallengeComplete();
                    }
                    DataManager.Data.ChallengeMaster.UpdateTier2Progress(Tier2Progress);
                    
                }
            }
            else if(CurrentTier3 == tier3)
            {
                if (!_tier3Complete)
                {
                    Tier3Progress++;
                    if (Tier3Progress >= Tier3Target)
                    {
                        Tier3Progress = Tier3Target;
                        tier3ChallengeComplete();
                    }
                    DataManager.Data.ChallengeMaster.UpdateTier3Progress(Tier3Progress);
                }
            }
        }

        /// <summary>
        /// Follows the same tier order and completion rules as updateProgress, but adds value
        /// instead of one. A zero value leaves progress as it is but still hands it to
        /// ChallengeMaster.
        /// </summary>
        private void updateProgressWithValue(Tier1 tier1,Tier2 tier2,Tier3 tier3,int value)
        {
            if (CurrentTier1 == tier1)
            {
                if (!_tier1Complete)
                {
                    Tier1Progress += value;
                    if(Tier1Progress >= Tier1Target)
                    {
                        // Any overshoot is discarded. Progress 2400 toward 2500 plus 300 gives
                        // 2700, which is stored as 2500.
                        Tier1Progress = Tier1Target;
                        tier1ChallengeComplete();
                    }
                    DataManager.Data.ChallengeMaster.UpdateTier1Progress(Tier1Progress);
                }
            }
            else if(CurrentTier2 == tier2)
            {
                if (!_tier2Complete)
                {
                    Tier2Progress += value;
                    if (Tier2Progress >= Tier2Target)
                    {
                        Tier2Progress = Tier2Target;
                        tier2ChallengeComplete();
                    }
                    DataManager.Data.ChallengeMaster.UpdateTier2Progress(Tier2Progress);
                }
            }
            else if(CurrentTier3 == tier3)
            {
                if (!_tier3Complete)
                {
                    Tier3Progress += value;
                    if (Tier3Progress >= Tier3Target)
                    {
                        Tier3Progress = Tier3Target;
                        tier3ChallengeComplete();
                    }
                    DataManager.Data.ChallengeMaster.UpdateTier3Progress(Tier3Progress);
                }
            }
        }

        private void UpdateSocialProgress(TierS TierS, int value)
        {
            // TierSProgress is incremented inside this log message's string expression, so that
            // increment happens only as part of the Debug.Log call.
            Debug.Log("Current Tier = " + CurrentTierS + "++TierSProgress = " + (TierSProgress += 1));

            Debug.Log("S Challenge Complete. Add to queue-" + TierSDescription);
            // The social notification always shows the fixed 500 XP label with the current
            // TierSDescription.
            ChallengeNotificationBar.Instance.AddNotification(TierSDescription,"500 XP");
        }

        /// <summary>
        /// Handles LevelCompleteDisplayHandler.OnBonusEarned. The bonus name must match one of
        /// these literal strings exactly, and any other name is ignored. Only the Shock and Awe
        /// case uses amount; every other case counts one per event.
        /// </summary>
        private void bonusEarned(string bonusName, float amount)
        {

            switch (bonusName)
            {

                case "Shock and Awe Bonus":
                    // This case checks only _monitoring_Explosions, not CanViewChallenges, unlike
                    // the methods the other cases call.
                    if (_monitoring_Explosions)
                    {
                        int i = -1;
                        // i starts at -1 and is raised inside the test, so the body runs for i
                        // from 0 to amount minus one. An amount of 3 runs three times, and 0 runs
                        // none. amount is a float, so the comparison is done in float.
                        while((i += 1) != amount)
                        {
                            updateProgress(Tier1.Get100WithExplosions, Tier2.Get100With2Explosions, Tier3.Get100With3Explosions);
                        }
                    }
                    break;

                case "100% Bonus":
                    // Counts only while a 100% challenge for CountryOfOrigin is active in some
                    // tier.
                    hundredPercentEarned();
                    break;

                case "Concrete Destruction Bonus":
                    // Leads to the same concrete-mixer challenges as the public
                    // ConcreteMixerDestroyed.
                    concreteMixerExploded();
                    break;

                case "Purist Bonus":
                    puristBonusEarned();
                    break;

                case "Full House Bonus":
                    fullHouseBonusEarned();
                    break;

                case "Wicked Rotation Bonus":
                    wickedRotationBonusEarned();
                    break;

                case "Awesome Rotation Bonus":
                    awesomeRotationBonusEarned();
                    break;

                case "Mega Rotation Bonus":
                    megaRotationBonusEarned();
                    break;

                case "Happy Landing Bonus":
                    happyLandingBonus();
                    break;

                case "On Fire Bonus":
                    onFireBonusEarned();
                    break;
            }
        }

        /// <summary>
        /// Each Happy Landing bonus adds one toward the happy-landing challenges.
        /// </summary>
        private void happyLandingBonus()
        {
            if (DataManager.Data.CanViewChallenges)
            {
                if (_monitoring_happyLanding)
                {
                    updateProgress(Tier1.Get3HappyLanding, Tier2.Get5HappyLanding, Tier3.Get10HappyLanding);
                }
            }
        }

        private void concreteMixerExploded()
        {
            if (DataManager.Data.CanViewChallenges)
            {
                if (_monitoring_concreteMixers)
                {
                    updateProgress(Tier1.Explode1ConcreteMixer, Tier2.Explode3ConcreteMixer, Tier3.Explode5ConcreteMixer);
                }
            }
        }
        /// <summary>
        /// Each Purist bonus adds one toward the purist challenges.
        /// </summary>
        private void puristBonusEarned()
        {
            if (DataManager.Data.CanViewChallenges)
            {
                if (_monitoring_Purist)
                {
                    updateProgress(Tier1.Get1Purist, Tier2.Get5Purist, Tier3.Get10Purist);
                }
            }
        }

        /// <summary>
        /// Each Full House bonus adds one toward the full-house challenges.
        /// </summary>
        private void fullHouseBonusEarned()
        {
            if (DataManager.Data.CanViewChallenges)
            {
                if (_monitoring_FullHouse)
                {
                    updateProgress(Tier1.Get1FullHouse, Tier2.Get5FullHouse, Tier3.Get10FullHouse);
                }
            }
        }

        /// <summary>
        /// Each Wicked Rotation bonus adds one toward the wicked-rotation challenges.
        /// </summary>
        private void wickedRotationBonusEarned()
        {
            if (DataManager.Data.CanViewChallenges)
            {
                if (_monitoring_wickedRotation)
                {
                    updateProgress(Tier1.Get1WickedRotation, Tier2.Get5WickedRotation, Tier3.Get10WickedRotation);
                }
            }
        }

        /// <summary>
        /// Each Awesome Rotation bonus adds one toward the awesome-rotation challenges.
        /// </summary>
        private void awesomeRotationBonusEarned()
        {
            if (DataManager.Data.CanViewChallenges)
            {
                if (_monitoring_awesomeRotation)
                {
                    updateProgress(Tier1.Get1AwesomeRotation, Tier2.Get5AwesomeRotation, Tier3.Get10AwesomeRotation);
                }
            }
        }

        private void onFireBonusEarned()
        {
            if (DataManager.Data.CanViewChallenges)
            {
                if (_monitoring_OnFire)
                {
                    updateProgress(Tier1.Get1OnFire, Tier2.Get5OnFire, Tier3.Get10OnFire);
                    // SocialMessage is set to 1 here, while the social-tier methods below add one
                    // to it.
                    SocialMessage = 1;
                }
            }
        }

        /// <summary>
        /// Counter raised by the social-tier methods and reset to 1 by onFireBonusEarned.
        /// </summary>
        public int SocialMessage;


        #region Social Tier

        /// <summary>
        /// Each social method posts the text at a fixed position in _TierSText with a 500 XP label.
        /// The index must match the order in populateSocialTier, which is why connectToFacebook
        /// uses 4 and shareReplayBonusEarned uses 3. A call before Start has built the list throws
        /// a NullReferenceException.
        /// </summary>
        public void changeName()
        {
            ChallengeNotificationBar.Instance.AddNotification(_TierSText[0], 500 + " XP");
            SocialMessage += 1;
        }

        public void ChangeAvatar()
        {
            ChallengeNotificationBar.Instance.AddNotification(_TierSText[1], 500 + " XP");
            SocialMessage += 1;
        }

        public void likeOnFacebook()
        {
            ChallengeNotificationBar.Instance.AddNotification(_TierSText[2], 500 + " XP");
            SocialMessage += 1;
        }

        public void connectToFacebook()
        {
            ChallengeNotificationBar.Instance.AddNotification(_TierSText[4], 500 + " XP");
            SocialMessage += 1;
        }

        public void shareReplayBonusEarned()
        {
            ChallengeNotificationBar.Instance.AddNotification(_TierSText[3], 500 + " XP");
            SocialMessage += 1;
        }

        #endregion

        /// <summary>
        /// Each Mega Rotation bonus adds one toward the mega-rotation challenges.
        /// </summary>
        private void megaRotationBonusEarned()
        {
            if (DataManager.Data.CanViewChallenges)
            {
                if (_monitoring_megaRotation)
                {
                    updateProgress(Tier1.Get1MegaRotation, Tier2.Get5MegaRotation, Tier3.Get10MegaRotation);
                }
            }
        }

        /// <summary>
        /// Reached from the 100% Bonus name. Like StarEarned, it lets only the current car's
        /// country feed its own 100% challenges.
        /// </summary>
        private void hundredPercentEarned()
        {
            if (DataManager.Data.CanViewChallenges)
            {
                if (_monitoring_100Percentages)
                {
                    switch (CountryOfOrigin)
                    {
                        case "US":
                            if (CurrentTier1 == Tier1.Get100perAmerican || CurrentTier2 == Tier2.Get100per2American || CurrentTier3 == Tier3.Get100per3American)
                            {
                                updateProgress(Tier1.Get100perAmerican, Tier2.Get100per2American, Tier3.Get100per3American);
                            }
                            break;

                        case "UK":
                            if (CurrentTier1 == Tier1.Get100perEnglish || CurrentTier2 == Tier2.Get100per2English || CurrentTier3 == Tier3.Get100per3English)
                            {
                                updateProgress(Tier1.Get100perEnglish, Tier2.Get100per2English, Tier3.Get100per3English);
                            }
                            break;

                        case "FR":
                            if (CurrentTier1 == Tier1.Get100perFrench || CurrentTier2 == Tier2.Get100per2French || CurrentTier3 == Tier3.Get100per3French)
                            {
                                updateProgress(Tier1.Get100perFrench, Tier2.Get100per2French, Tier3.Get100per3French);
                            }
                            break;

                        case "DE":
                            if (CurrentTier1 == Tier1.Get100perGerman || CurrentTier2 == Tier2.Get100per2German || CurrentTier3 == Tier3.Get100per3German)
                            {
                                updateProgress(Tier1.Get100perGerman, Tier2.Get100per2German, Tier3.Get100per3German);
                            }
                            break;

                        case "IT":
                            if (CurrentTier1 == Tier1.Get100perItalian || CurrentTier2 == Tier2.Get100per2Italian || CurrentTier3 == Tier3.Get100per3Italian)
                            {
                                updateProgress(Tier1.Get100perItalian, Tier2.Get100per2Italian, Tier3.Get100per3Italian);
                            }
                            break;
                    }
                }
            }
        }
        

        /// <summary>
        /// The guard makes the reward one-time even if progress reaches the target again. XP comes
        /// from ChallengeMaster.Tier1XP. When a GameController instance exists it receives the XP
        /// as reward XP; otherwise incXP adds it straight to the saved XP.
        /// </summary>
        private void tier1ChallengeComplete()
        {
            if (_tier1Complete)
            {
                return;
            }
            _tier1Complete = true;
            int XPToAdd = DataManager.Data.ChallengeMaster.Tier1XP;
            ChallengeNotificationBar.Instance.AddNotification(Tier1Description,XPToAdd + " XP");
            AnalyticsHandler.Instance.Log("ChallengeComplete", "Tier", "1");
            if (GameController.Instance)
            {
                GameController.Instance.IncRewardXP(XPToAdd);
            }
            else
            {
                incXP(XPToAdd);
            }
            
        }

        private void tier2ChallengeComplete()
        {
            if (_tier2Complete)
            {
                return;
            }
            // The flag is set before the reward is handed out, so any call back into this method
            // during the reward returns at the guard.
            _tier2Complete = true;
            int XPToAdd = DataManager.Data.ChallengeMaster.Tier2XP;
            ChallengeNotificationBar.Instance.AddNotification(Tier2Description, XPToAdd + " XP");
            AnalyticsHandler.Instance.Log("ChallengeComplete", "Tier", "2");
            if (GameController.Instance)
            {
                GameController.Instance.IncRewardXP(XPToAdd);
            }
            else
            {
                incXP(XPToAdd);
            }
        }

        private void tier3ChallengeComplete()
        {
            if (_tier3Complete)
            {
                return;
            }
            _tier3Complete = true;
            // Tier 3 reads its own XP amount from ChallengeMaster and otherwise follows the same
            // order of steps as tier 1 and tier 2.
            int XPToAdd = DataManager.Data.ChallengeMaster.Tier3XP;
            ChallengeNotificationBar.Instance.AddNotification(Tier3Description, XPToAdd + " XP");
            AnalyticsHandler.Instance.Log("ChallengeComplete", "Tier", "3");
            if (GameController.Instance)
            {
                GameController.Instance.IncRewardXP(XPToAdd);
            }
            else
            {
                incXP(XPToAdd);
            }
        }

        /// <summary>
        /// Only logs the analytics event, with the 500 XP figure inside its value text. It adds no
        /// XP and leaves _TierSComplete unchanged.
        /// </summary>
        private void TierSChallengeComplete()
        {
            int XPToAdd = 500;
            AnalyticsHandler.Instance.Log("ChallengeComplete", "Tier","S- XP ="+XPToAdd);
        }

        /// <summary>
        /// Adds amount to the saved XP and compares the total with the next rank threshold. A
        /// threshold of -1 marks the last rank, so no further check is made. Passing the threshold
        /// only logs RankIncreased with the old rank; the rank itself is not changed here. Example:
        /// 950 plus 100 is 1050, which against a threshold of 1000 logs the event. A total of
        /// exactly 1000 does not, because the test is strictly greater.
        /// </summary>
        private void incXP(int amount)
        {
            int XP = DataManager.Data.XP;
            XP += amount;
            DataManager.Data.XP = XP;
            Debug.Log("XP is = " + XP + " + " + amount);
            int currRank = DataManager.Data.Rank;
            int nextRankXP = DataManager.Data.RankData.GetNextRankXP(currRank);
            if (nextRankXP == -1)
            { //end rank
                return;
            }
            if (XP > nextRankXP)
            {
                AnalyticsHandler.Instance.Log("RankIncreased", "Rank", currRank.ToString());

            }
        }

        /// <summary>
        /// Builds the social texts and targets, then takes the current description, target and
        /// completion state from CurrentTierS.
        /// </summary>
        private void populateSocialTier()
        {
            _TierSText = new List<string>();
            _TierSText.Add( "Change Profile name");
            _TierSText.Add("Change Avatar picture");
            _TierSText.Add("Liked on Facebook");
            _TierSText.Add("Share a Replay");
            _TierSText.Add("Connect to Facebook");

            _tierSTargetAmount = new List<int>();
            _tierSTargetAmount.Add(1);
            _tierSTargetAmount.Add(1);
            _tierSTargetAmount.Add(1);
            _tierSTargetAmount.Add(1);
            _tierSTargetAmount.Add(1);

            // The count is one less than the number of TierS names, so the loop maps values 0
            // through count minus two, and the highest TierS value gets no text. The cast assumes
            // TierS values run 0, 1, 2 and so on in order. If CurrentTierS has no entry, the
            // lookup below throws KeyNotFoundException.
            int numberOfItemsInTier = System.Enum.GetNames(typeof(TierS)).Length - 1;
            int i = -1;
            _TierSLookUp = new Dictionary<TierS, string>();
            while((i += 1) != numberOfItemsInTier)
            {
                _TierSLookUp.Add((TierS)i, _TierSText[i]);
            }

            // Logs each social text with its target. The fixed indices assume all five entries
            // above exist.
            Debug.Log(_TierSText[0] + ":" + _tierSTargetAmount[0]);
            Debug.Log(_TierSText[1] + ":" + _tierSTargetAmount[1]);
            Debug.Log(_TierSText[2] + ":" + _tierSTargetAmount[2]);
            Debug.Log(_TierSText[3] + ":" + _tierSTargetAmount[3]);
            Debug.Log(_TierSText[4] + ":" + _tierSTargetAmount[4]);

            TierSDescription = _TierSLookUp[CurrentTierS];
            // The target is read by the enum's integer value, so CurrentTierS must be below 5 or
            // the list indexer throws.
            TierSTarget = _tierSTargetAmount[(int)CurrentTierS];
            // Completion comes from progress, so a TierSProgress value set before Start decides
            // whether the social challenge begins complete.
            _TierSComplete = TierSProgress >= TierSTarget;
        }

        /// <summary>
        /// Fills the three parallel description and target lists, builds the lookups, then loads
        /// the active challenges and their saved progress from ChallengeMaster.
        /// </summary>
        private void populateTiers()
        {
            // Each tier's text list holds 32 entries, and position n describes that tier's enum
            // value n. An entry may only be inserted or moved together with the enum member and
            // the target at the same position.
            _tier1Text = new List<string>();
            _tier1Text.Add("Earn 3 different bonuses");
            _tier1Text.Add("Explode 2 concrete mixers");
            _tier1Text.Add("Buy a new car");
            _tier1Text.Add("Drive 2500m in a French car");

            _tier1Text.Add("Drive 2500m in a German car");
            _tier1Text.Add("Drive 2500m in an American car");
            _tier1Text.Add("Drive 2500m in an English car");
            _tier1Text.Add("Drive 2500m in an Italian car");
            _tier1Text.Add("Jump over 50m high");
            _tier1Text.Add("Jump over 100m long");
            _tier1Text.Add("Explode 25 cars");
            _tier1Text.Add("Use nitro 10 times");
            _tier1Text.Add("Get 20 stars driving an Italian car");

            _tier1Text.Add("Get 20 stars driving a German car");
            _tier1Text.Add("Get 20 stars driving a French car");
            _tier1Text.Add("Get 20 stars driving an English car");
            _tier1Text.Add("Get 20 stars driving an American car");
            _tier1Text.Add("Get 100% on a level in an American car");
            _tier1Text.Add("Get 100% on a level in a French car");

            _tier1Text.Add("Get 100% on a level in a German car");
            _tier1Text.Add("Get 100% on a level in an English car");
            _tier1Text.Add("Get 100% on a level in an Italian car");
            _tier1Text.Add("Get 3 Happy Landing bonuses");
            _tier1Text.Add("Get Purist bonus");

            _tier1Text.Add("Get a Full House bonus");
            _tier1Text.Add("Get Mega-Rotation bonus");
            _tier1Text.Add("Get Awesome Rotation bonus");
            _tier1Text.Add("Get Wicked Rotation bonus");
            _tier1Text.Add("Get On Fire bonus");

            _tier1Text.Add("Get Tyre On Fire bonus");
            _tier1Text.Add("Get a Shock and Awe bonus");
            _tier1Text.Add("Destroy 100 Stack cars");

            _tier2Text = new List<string>();
            _tier2Text.Add("Earn 5 different bonuses");
            _tier2Text.Add("Explode 5 concrete mixers");
            _tier2Text.Add("Buy 2 new cars");
            _tier2Text.Add("Drive 5000m in a French car");
            _tier2Text.Add("Drive 5000m in a German car");
            _tier2Text.Add("Drive 5000m in an American car");

            _tier2Text.Add("Drive 5000m in an English car");
            _tier2Text.Add("Drive 5000m in an Italian car");
            _tier2Text.Add("Jump over 75m high");
            _tier2Text.Add("Jump over 150m long");
            _tier2Text.Add("Explode 50 cars");

            _tier2Text.Add("Use nitro 15 times");
            _tier2Text.Add("Get 30 stars driving an Italian car");
            _tier2Text.Add("Get 30 stars driving a German car");
            _tier2Text.Add("Get 30 stars driving a French car");
            _tier2Text.Add("Get 30 stars driving an English car");

            _tier2Text.Add("Get 30 stars driving an American car");
            _tier2Text.Add("Get 100% on 3 levels in an American car");
            _tier2Text.Add("Get 100% on 3 levels in a French car");
            _tier2Text.Add("Get 100% on 3 levels in a German car");
            _tier2Text.Add("Get 100% on 3 levels in an English car");

            _tier2Text.Add("Get 100% on 3 levels in an Italian car");
            _tier2Text.Add("Get 5 Happy Landing bonuses");
            _tier2Text.Add("Get 5 Purist bonuses");
            _tier2Text.Add("Get 5 Full House bonuses");
            _tier2Text.Add("Get 5 Mega-Rotation bonuses");

            _tier2Text.Add("Get 5 Awesome Rotation bonuses");
            _tier2Text.Add("Get 5 Wicked Rotation bonuses");
            _tier2Text.Add("Get 5 On Fire bonuses");
            _tier2Text.Add("Get 5 Tyre On Fire bonuses");
            _tier2Text.Add("Get 5 Shock and Awe bonuses");
            _tier2Text.Add("Destroy 150 Stack cars");

            _tier3Text = new List<string>();
            _tier3Text.Add("Earn 10 different bonuses");
            _tier3Text.Add("Explode 10 concrete mixers");
            _tier3Text.Add("Buy 3 new cars");
            _tier3Text.Add("Drive 2 km in a French car");
            _tier3Text.Add("Drive 2 km in a German car");
            _tier3Text.Add("Drive 2 km in an American car");
            _tier3Text.Add("Drive 2 km in an English car");
            _tier3Text.Add("Drive 2 km in an Italian car");
            _tier3Text.Add("Jump over 100m high");
            _tier3Text.Add("Jump over 200m long");
            _tier3Text.Add("Explode 75 cars");
            _tier3Text.Add("Use nitro 20 times");
            _tier3Text.Add("Get 40 stars driving an Italian car");
            _tier3Text.Add("Get 40 stars driving a German car");
            _tier3Text.Add("Get 40 stars driving a French car");
            _tier3Text.Add("Get 40 stars driving an English car");
            _tier3Text.Add("Get 40 stars driving an American car");
            _tier3Text.Add("Get 100% on 5 levels in an American car");
            _tier3Text.Add("Get 100% on 5 levels in a French car");
            _tier3Text.Add("Get 100% on 5 levels in a German car");
            _tier3Text.Add("Get 100% on 5 levels in an English car");
            _tier3Text.Add("Get 100% on 5 levels in an Italian car");
            _tier3Text.Add("Get 10 Happy Landing bonuses");
            _tier3Text.Add("Get 10 Purist bonuses");
            _tier3Text.Add("Get 10 Full House bonuses");
            _tier3Text.Add("Get 10 Mega-Rotation bonuses");
            _tier3Text.Add("Get 10 Awesome Rotation bonuses");
            _tier3Text.Add("Get 10 Wicked Rotation bonuses");
            _tier3Text.Add("Get 10 On Fire bonuses");
            _tier3Text.Add("Get 10 Tyre On Fire bonuses");
            _tier3Text.Add("Get 10 Shock and Awe bonuses");
            _tier3Text.Add("Destroy 200 Stack cars");

            // Targets follow the order of _tier1Text. For example, index 11 pairs "Use nitro 10
            // times" with target 10. Driving targets are compared with distances that
            // DrivingDistance has already divided by ten.
            _tier1TargetAmount = new List<int>();
            _tier1TargetAmount.Add(3);
            _tier1TargetAmount.Add(2);
            _tier1TargetAmount.Add(1);
            _tier1TargetAmount.Add(2500);
            _tier1TargetAmount.Add(2500);
            _tier1TargetAmount.Add(2500);
            _tier1TargetAmount.Add(2500);
            _tier1TargetAmount.Add(2500);
            _tier1TargetAmount.Add(50);
            _tier1TargetAmount.Add(100);
            _tier1TargetAmount.Add(25);
            _tier1TargetAmount.Add(10);
            _tier1TargetAmount.Add(20);
            _tier1TargetAmount.Add(20);
            _tier1TargetAmount.Add(20);
            _tier1TargetAmount.Add(20);
            _tier1TargetAmount.Add(20);
            _tier1TargetAmount.Add(1);
            _tier1TargetAmount.Add(1);
            _tier1TargetAmount.Add(1);
            _tier1TargetAmount.Add(1);
            _tier1TargetAmount.Add(1);
            _tier1TargetAmount.Add(3);
            _tier1TargetAmount.Add(1);
            _tier1TargetAmount.Add(1);
            _tier1TargetAmount.Add(1);
            _tier1TargetAmount.Add(1);
            _tier1TargetAmount.Add(1);
            _tier1TargetAmount.Add(1);
            _tier1TargetAmount.Add(1);
            _tier1TargetAmount.Add(1);
            _tier1TargetAmount.Add(100);

            _tier2TargetAmount = new List<int>();
            _tier2TargetAmount.Add(5);
            _tier2TargetAmount.Add(5);
            _tier2TargetAmount.Add(2);
            _tier2TargetAmount.Add(5000);
            _tier2TargetAmount.Add(5000);
            _tier2TargetAmount.Add(5000);
            _tier2TargetAmount.Add(5000);
            _tier2TargetAmount.Add(5000);
            _tier2TargetAmount.Add(75);
            _tier2TargetAmount.Add(150);
            _tier2TargetAmount.Add(50);
            _tier2TargetAmount.Add(15);
            _tier2TargetAmount.Add(30);
            _tier2TargetAmount.Add(30);
            _tier2TargetAmount.Add(30);
            _tier2TargetAmount.Add(30);
            _tier2TargetAmount.Add(30);
            _tier2TargetAmount.Add(3);
            _tier2TargetAmount.Add(3);
            _tier2TargetAmount.Add(3);
            _tier2TargetAmount.Add(3);
            _tier2TargetAmount.Add(3);
            _tier2TargetAmount.Add(5);
            _tier2TargetAmount.Add(5);
            _tier2TargetAmount.Add(5);
            _tier2TargetAmount.Add(5);
            _tier2TargetAmount.Add(5);
            _tier2TargetAmount.Add(5);
            _tier2TargetAmount.Add(5);
            _tier2TargetAmount.Add(5);
            _tier2TargetAmount.Add(5);
            _tier2TargetAmount.Add(150);

            _tier3TargetAmount = new List<int>();
            _tier3TargetAmount.Add(10);
            _tier3TargetAmount.Add(10);
            _tier3TargetAmount.Add(3);
            _tier3TargetAmount.Add(2000);
            _tier3TargetAmount.Add(2000);
            _tier3TargetAmount.Add(2000);
            _tier3TargetAmount.Add(2000);
            _tier3TargetAmount.Add(2000);
            _tier3TargetAmount.Add(100);
            _tier3TargetAmount.Add(200);
            _tier3TargetAmount.Add(75);
            _tier3TargetAmount.Add(20);
            _tier3TargetAmount.Add(40);
            _tier3TargetAmount.Add(40);
            _tier3TargetAmount.Add(40);
            _tier3TargetAmount.Add(40);
            _tier3TargetAmount.Add(40);
            _tier3TargetAmount.Add(5);
            _tier3TargetAmount.Add(5);
            _tier3TargetAmount.Add(5);
            _tier3TargetAmount.Add(5);
            _tier3TargetAmount.Add(5);
            _tier3TargetAmount.Add(10);
            _tier3TargetAmount.Add(10);
            _tier3TargetAmount.Add(10);
            _tier3TargetAmount.Add(10);
            _tier3TargetAmount.Add(10);
            _tier3TargetAmount.Add(10);
            _tier3TargetAmount.Add(10);
            _tier3TargetAmount.Add(10);
            _tier3TargetAmount.Add(10);
            _tier3TargetAmount.Add(200);

            // The Tier1 count drives the loop for all three tiers. Tier2 and Tier3 therefore need
            // at least that many values, and each list needs that many entries, or the indexer
            // throws ArgumentOutOfRangeException. Keys are cast from indices, assuming each enum
            // runs 0, 1, 2 and so on without gaps.
            int numberOfItemsInTier = System.Enum.GetNames(typeof(Tier1)).Length;
            _tier1LookUp = new Dictionary<Tier1, string>();
            _tier2LookUp = new Dictionary<Tier2, string>();
            _tier3LookUp = new Dictionary<Tier3, string>();
            int i = -1;
            while ((i += 1) != numberOfItemsInTier)
            {
                _tier1LookUp.Add((Tier1)i, _tier1Text[i]);
                _tier2LookUp.Add((Tier2)i, _tier2Text[i]);
                _tier3LookUp.Add((Tier3)i, _tier3Text[i]);
            }

            // The saved challenge choice and progress are copied into fields once here. Later
            // changes to ChallengeData are not seen until populateTiers runs again.
            Challenges_SO.ChallengeDataStruct CurrentChallengeData = DataManager.Data.ChallengeMaster.ChallengeData;
            CurrentTier1 = CurrentChallengeData.Challenge1;
            CurrentTier2 = CurrentChallengeData.Challenge2;
            CurrentTier3 = CurrentChallengeData.Challenge3;

            Tier1Description = _tier1LookUp[CurrentTier1];
            Tier2Description = _tier2LookUp[CurrentTier2];
            Tier3Description = _tier3LookUp[CurrentTier3];

            // The enum value doubles as the list index, so a tier 1 challenge whose value is 11
            // gets target 10.
            Tier1Target = _tier1TargetAmount[(int)CurrentTier1];
            Tier2Target = _tier2TargetAmount[(int)CurrentTier2];
            Tier3Target = _tier3TargetAmount[(int)CurrentTier3];
            Tier1Progress = CurrentChallengeData.Challenge1Progress;
            Tier2Progress = CurrentChallengeData.Challenge2Progress;
            Tier3Progress = CurrentChallengeData.Challenge3Progress;
            // Completion is recomputed from saved progress, so a challenge saved at or past its
            // target starts complete, and the completion guard then blocks a second reward.
            _tier1Complete = Tier1Progress >= Tier1Target;
            _tier2Complete = Tier2Progress >= Tier2Target;
            _tier3Complete = Tier3Progress >= Tier3Target;

        }

    }
}
