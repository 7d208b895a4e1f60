/// <summary>
/// Lists the shop sections a shop-type discount can target.
/// </summary>
public enum ShopDiscount { Boosts, ArenaUpgrades, CoinBundles, NoteBundles }
