/*
 * Holds one currency bundle read from JSON with its name ID, the currency it uses, a title and an
 * amount.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Struct Data for Bundles in Coin Shop (Currency Bundles)
/// </summary>
[Serializable]
public struct PurchaseDataStruct
{
    [JsonProperty("Name_ID")]
    public string NameID;
    [JsonProperty("Purchase_Type")]
    public PurchaseType PurchaseType;
    [JsonProperty("Title")]
    public string Title;
    [JsonProperty("Amount")]
    public int Amount;
}
