/// <summary>
/// Names the four kinds of discount a DiscountDataStruct row can carry.
/// </summary>
public enum DiscountType { CashBoosts, NotesBoosts, CarDiscounts, ShopDiscounts }
