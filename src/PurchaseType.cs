/// <summary>
/// Lists the currencies a bundle can use, Coins or Notes.
/// </summary>
public enum PurchaseType { Coins, Notes }
