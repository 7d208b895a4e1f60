/*
 * Holds one bonus row with display text, score and XP awards, an amount, and a multiplier flag.
 */
using System;
using Newtonsoft.Json;
using Script;
using Script.Data;
using UnityEngine;

/// <summary>
/// The struct that is read from the BoostsData Excel Sheet
/// </summary>
[Serializable]
public struct BonusDataStruct
{
    [JsonProperty("DisplayText")]
    public string DisplayText;
    [JsonProperty("Score")]
    public int Score;
    [JsonProperty("XP")]
    public int XP;
    public float Amount;
    /// <summary>
    /// The JSON key Multiplier fills the differently named HasMultiplier field.
    /// </summary>
    [JsonProperty("Multiplier")] 
    public bool HasMultiplier;
}
