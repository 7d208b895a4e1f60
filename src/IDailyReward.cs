/// <summary>
/// Contract for a daily reward, with an amount, a term string and an Execute action.
/// </summary>
public interface IDailyReward
{
    int Amount { get; }
    string Term { get; }
    void Execute();
}
