/*
 * The outcome of one run, filled by GameController when the destruction is over and read by the
 * level complete screen.
 */
namespace Script.GamePlay
{
    public class GameResult
    {
        public int NumberOfCarsInStack;
        public int NumberOfCarsDestroyed;
        public int NumberOfCarsExploded;
        public int CompletePercentage;
        public int Score;
        public int BonusScore;
        public int CashEarned;
    }
}
