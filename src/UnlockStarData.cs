/*
 * Pairs an ID from JSON key G2U_ID with a Stars count.
 */
using System;
using Newtonsoft.Json;

/// <summary>
/// Struct Hold 2 Fields that are available through Excel Sheets 
/// </summary>
[Serializable]
public struct UnlockStarData
{
    [JsonProperty("G2U_ID")]
    public string NameID;
    public int Stars;
}
