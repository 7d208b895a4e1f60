/*
 * Builds a fixed 25-entry reward ladder in five blocks of five: four coin rewards, then a note
 * reward equal to the block number. Coin amounts rise to 1500 and stay there from block four.
 */
using Script.Data;

public class DailyRewardProvider
{
    /// <summary>
    /// The array is built once per provider, and the getter returns that same array every time.
    /// </summary>
    public IDailyReward[] DataRewards { get; } =
    {
        
        new CoinDailyReward(100),
        new CoinDailyReward(150),
        new CoinDailyReward(200),
        new CoinDailyReward(250),
        new NoteDailyReward(1),
        
        new CoinDailyReward(300),
        new CoinDailyReward(400),
        new CoinDailyReward(500),
        new CoinDailyReward(600),
        new NoteDailyReward(2),
        
        new CoinDailyReward(750),
        new CoinDailyReward(900),
        new CoinDailyReward(1150),
        new CoinDailyReward(1300),
        new NoteDailyReward(3),
        
        new CoinDailyReward(1500),
        new CoinDailyReward(1500),
        new CoinDailyReward(1500),
        new CoinDailyReward(1500),
        new NoteDailyReward(4),
        
        new CoinDailyReward(1500),
        new CoinDailyReward(1500),
        new CoinDailyReward(1500),
        new CoinDailyReward(1500),
        new NoteDailyReward(5),
    };
    
}
