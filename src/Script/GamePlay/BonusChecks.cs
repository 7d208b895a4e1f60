/*
 * Counts the bonuses earned in a run into DataManager's BonusScores table, where the level
 * complete screen reads each bonus's amount: those GameController finds at the end of the run,
 * and those the junkers, the player's car and the fire effects announce during it.
 */
using Script.GamePlay.StackCars;
using UnityEngine;

namespace Script.GamePlay
{
    public class BonusChecks : MonoBehaviour
    {
        public static BonusChecks Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        private void OnEnable()
        {
            Junker.OnBonusEarned += bonusEarned;
            Player.Player.OnBonusEarned += bonusEarned;
            PFX.PFX.OnBonusEarned += bonusEarned;
        }

        private void OnDisable()
        {
            Junker.OnBonusEarned -= bonusEarned;
            Player.Player.OnBonusEarned -= bonusEarned;
            PFX.PFX.OnBonusEarned -= bonusEarned;
        }

        private void bonusEarned(string bonusName, int amount)
        {
            bonusEarned(bonusName, (float)amount);
        }

        public void bonusEarned(string bonusName, float amount)
        {
            var bonusScores = DataManager.Data.BonusScores;
            var bonus = bonusScores.GetBonusDataStruct(bonusName);
            bonus.Amount += amount;
            bonusScores.SetBonusDataStruct(bonusName, bonus);
        }
    }
}
