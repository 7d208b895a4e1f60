/*
 * Holds one price row read from JSON. It has a PriceType category from the G2U_ID column, product
 * type, ID and description, hard-currency, coin and note costs, a quantity, and an unlock level.
 */
using System;
using Newtonsoft.Json;
using Script;
using Script.Data;
using static Script.Data.Prices_SO;

/// <summary>
/// Struct for Excel Sheet (Prices.json)
/// Contains all the prices for items in the game and rows are already divided accordingly in
/// 2 Column Added (G2U_ID) accordingly for getting referenced SO Class , string Reference 
/// </summary>
[Serializable]
public struct PriceData
{
    [JsonProperty("G2U_ID")]
    public PriceType Category;
    [JsonProperty("Type")]
    public string Type;
    [JsonProperty("Product_ID")]
    public string ProductID;
    [JsonProperty("Description")]
    public string Description;
    [JsonProperty("HardCurrency")]
    public float HardCurrency;
    [JsonProperty("Coins")]
    public int Coins;
    [JsonProperty("Notes")]
    public int Notes;
    [JsonProperty("Quantity")]
    public int Quantity;
    /// <summary>
    /// The JSON key UnlockLVL fills the differently named LvltoUnlock field.
    /// </summary>
    [JsonProperty("UnlockLVL")]
    public int LvltoUnlock;
}
