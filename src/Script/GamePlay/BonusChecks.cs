/*
 * Counts the bonuses earned in a run into DataManager's BonusScores table, where the level
 * complete screen reads each bonus's amount.
 */
namespace Script.GamePlay
{
    public class BonusChecks
    {
        public static BonusChecks Instance { get; } = new BonusChecks();

        public void bonusEarned(string bonusName, float amount)
        {
            var bonusScores = DataManager.Data.BonusScores;
            var bonus = bonusScores.GetBonusDataStruct(bonusName);
            bonus.Amount += amount;
            bonusScores.SetBonusDataStruct(bonusName, bonus);
        }
    }
}
