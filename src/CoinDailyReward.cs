/*
 * A daily reward whose Execute adds Amount to the first currency through
 * SoftPurchaseHandler.Instance. Term is a fixed type label.
 */
using Script.Data;

public class CoinDailyReward : IDailyReward
{
    public int Amount { get; }
    
    public string Term { get; }
    
    
    public CoinDailyReward(int amount)
    {
        Amount = amount;
        Term = "CoinDailyReward";
    }
    
    
    public void Execute()
    {
        SoftPurchaseHandler.Instance.IncreaseCurrency1(Amount);
    }
    
    
}
