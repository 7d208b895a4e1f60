/*
 * A daily reward whose Execute adds Amount to the second currency through
 * SoftPurchaseHandler.Instance. Term is a fixed type label.
 */
using Script.Data;

public class NoteDailyReward : IDailyReward
{
    public int Amount { get; }
    
    public string Term { get; }
    
    
    public NoteDailyReward(int amount)
    {
        Amount = amount;
        Term = "NoteDailyReward";
    }
    

    public void Execute()
    {
        SoftPurchaseHandler.Instance.IncreaseCurrency2(Amount);
    }
    
    
}
