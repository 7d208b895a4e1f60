/*
 * Tracks the player's three daily rotating challenges and the experience each tier awards. The XP
 * values come from a bundled JSON spreadsheet, while the day's state lives in a serializable
 * struct that Save and Load turn into and from JSON. Call CreateInstance first, which fills the XP
 * fields. Then call either Load with a string from an earlier Save, or Create for a first run.
 * Progress updates only overwrite the struct's counters, so Save must be called again to keep
 * them.
 */
using UnityEngine;
using I2.Loc.SimpleJSON;
using System;
using Random = System.Random;

namespace Script.Data.Challenges
{
    public class Challenges_SO : ScriptableObject
    {
        public const string CachePath = "GameData";
        public const string DatabaseKey = "challengesXP";

        public ChallengeDataStruct ChallengeData;

        /// <summary>
        /// Filled only by getXPValues, so an instance built without CreateInstance keeps all four
        /// at 0.
        /// </summary>
        public int Tier1XP, Tier2XP, Tier3XP, TierSXP;

        // save
        string _filename = "challengesData.txt";
        string _folderPath;

        // json load save
        [Serializable]
        public struct ChallengeDataStruct
        {
            /// <summary>
            /// TodaysDate holds today as a count of days since DateTime.MinValue. ArrayOffet is the
            /// index into the jumbled arrays that picked today's challenges.
            /// </summary>
            public int TodaysDate, ArrayOffet;
            public Tier1 Challenge1;
            public Tier2 Challenge2;
            public Tier3 Challenge3;
            public TierS ChallengeS;
            public int Challenge1Progress, Challenge2Progress, Challenge3Progress, ChallengesProgress;
            public int ChallengeSProgress;

            /// <summary>
            /// Each array is a shuffled permutation of 0..n-1, where n is the number of Tier1
            /// names, and each entry is cast to that tier's enum.
            /// </summary>
            public int[] Challenge1JumbledArray, Challenge2JumbledArray, Challenge3JumbledArray;
        }

        public static Challenges_SO CreateInstance()
        {
            // The explicit type argument resolves to ScriptableObject's generic factory, not this
            // method.
            var data = CreateInstance<Challenges_SO>();
            data.getXPValues();
            return data;
        }

        public void UpdateTier1Progress(int progress)
        {
            ChallengeData.Challenge1Progress = progress;
        }

        public void UpdateTier2Progress(int progress)
        {
            ChallengeData.Challenge2Progress = progress;
   
        }

        public void UpdateTier3Progress(int progress)
        {
            ChallengeData.Challenge3Progress = progress;
      
        }

        public void UpdateTierSProgress(int progress)
        {
            ChallengeData.ChallengeSProgress = progress;
        }


        /// <summary>
        /// Rows are taken by position: rows 0, 1, 2 and 3 give Tier1, Tier2, Tier3 and TierS, so
        /// reordering the spreadsheet swaps the rewards.
        /// </summary>
        private void getXPValues()
        {
            var jsonfile = Resources.Load<TextAsset>("Spreadsheets/ChallengesXP/ChallengesXP");
            var json = JSON.Parse(jsonfile.text);

            var rowSection = json["ChallengesXPRow"];

            Tier1XP = rowSection[0]["Values"].AsInt;
            Tier2XP = rowSection[1]["Values"].AsInt;
            Tier3XP = rowSection[2]["Values"].AsInt;
            TierSXP = rowSection[3]["Values"].AsInt;
        }

        /// <summary>
        /// Restores saved state. On a day number different from the saved one, it moves to the next
        /// entry of each stored shuffle, or reshuffles when the entries run out.
        /// </summary>
        public void Load(string save)
        {
            ChallengeData = JsonUtility.FromJson<ChallengeDataStruct>(save);

            // is it a new day?
            int todaysDate = (DateTime.Today - DateTime.MinValue).Days;
            if (todaysDate != ChallengeData.TodaysDate)
            {
                // get the random arrays done
                int offset = ChallengeData.ArrayOffet;

                int maxSize = Enum.GetNames(typeof(Tier1)).Length;

                // Example: with 5 Tier1 names and a saved offset of 4, offset becomes 5, so Create
                // builds fresh shuffles starting at offset 0 and returns. Otherwise offset 2, for
                // instance, picks entry 2 of every array.
                if (++offset == maxSize)
                {
                    Create();
                    return;
                }

                ChallengeData.TodaysDate = todaysDate;
                ChallengeData.ArrayOffet = offset;
                // Only the three daily tiers are reset here; the S-tier and combined counters
                // carry over.
                ChallengeData.Challenge1Progress = 0;
                ChallengeData.Challenge2Progress = 0;
                ChallengeData.Challenge3Progress = 0;

                ChallengeData.Challenge1 = (Tier1)ChallengeData.Challenge1JumbledArray[offset];
                ChallengeData.Challenge2 = (Tier2)ChallengeData.Challenge2JumbledArray[offset];
                ChallengeData.Challenge3 = (Tier3)ChallengeData.Challenge3JumbledArray[offset];
            }
        }
        
        /// <summary>
        /// Builds three independent shuffles and starts the cycle at offset 0. It replaces
        /// ChallengeData completely, so every progress counter returns to 0.
        /// </summary>
        public void Create()
        {
            // create the arrays for our shuffling
            ChallengeTierJumbled t1Tier, t2Tier, t3Tier;
            t1Tier = new ChallengeTierJumbled();
            t2Tier = new ChallengeTierJumbled();
            t3Tier = new ChallengeTierJumbled();

            // get the sizes based on the tier enums
            int maxSize = Enum.GetNames(typeof(Tier1)).Length;

            t1Tier.JumbledArray = new int[maxSize];
            t2Tier.JumbledArray = new int[maxSize];
            t3Tier.JumbledArray = new int[maxSize];
            
            // create the arrays needed that will represent the numbers
            int[] preRandomTierArray = new int[maxSize];
            // Fills the identity sequence 0, 1, 2, … that the shuffles permute.
            for (int i = 0; i != maxSize; ++i)
            {
                preRandomTierArray[i] = i;
            }

           
            // get the test1 array randomized
            randomize(preRandomTierArray);
            // The copy is needed because preRandomTierArray is shuffled again in place for the
            // next tier; sharing the array would make all three tiers identical.
            for (int i = 0; i != maxSize; ++i)
            {
                t1Tier.JumbledArray[i] = preRandomTierArray[i];
            }
        
            // get test2 array randomized
            randomize(preRandomTierArray);
            for (int i = 0; i != maxSize; ++i)
            {
                t2Tier.JumbledArray[i] = preRandomTierArray[i];
            }

            // get test3 array randomized
            
            randomize(preRandomTierArray);
            for (int i = 0; i != maxSize; ++i)
            {
                t3Tier.JumbledArray[i] = preRandomTierArray[i];
            }
       
            // from the random arrays create random challenges and save
            ChallengeData = new ChallengeDataStruct();
            ChallengeData.TodaysDate = (DateTime.Today - DateTime.MinValue).Days;
            ChallengeData.ArrayOffet = 0;
            ChallengeData.Challenge1 = (Tier1)t1Tier.JumbledArray[0];
            ChallengeData.Challenge2 = (Tier2)t2Tier.JumbledArray[0];
            ChallengeData.Challenge3 = (Tier3)t3Tier.JumbledArray[0];
            ChallengeData.Challenge1JumbledArray = t1Tier.JumbledArray;
            ChallengeData.Challenge2JumbledArray = t2Tier.JumbledArray;
            ChallengeData.Challenge3JumbledArray = t3Tier.JumbledArray;


        }
        
        // json struct
        [Serializable]
        public struct ChallengeTierJumbled
        {
            public int[] JumbledArray;
        }

        /// <summary>
        /// converts our challenge data to json file to save
        /// </summary>
        public string Save()
        {

            return JsonUtility.ToJson(ChallengeData);
        }

         /// <summary>
         /// Fisher–Yates shuffle in place: position i swaps with a random index from i to the end.
         /// For example, [0,1,2] with picks 2 and then 1 gives [2,1,0] and then stays [2,1,0].
         /// </summary>
         void randomize<T>(T[] items)
        {
            var rng = new Random();
            for (var i = 0; i < items.Length - 1; ++i)
            {
                var randomIndex = rng.Next(i, items.Length);
                var temp = items[i];
                items[i] = items[randomIndex];
                items[randomIndex] = temp;
            }
        }



    }
}
