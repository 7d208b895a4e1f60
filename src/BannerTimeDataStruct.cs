/*
 * Holds one banner's ID and its start and end times, read from JSON keys of the same names.
 */
using System;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using UnityEngine;


[Serializable]
public struct BannerTimeDataStruct
{
    [JsonProperty("BannerID")]
    public int BannerID;
    /// <summary>
    /// Start and end are whole-number second counts.
    /// </summary>
    [SecondsToDate]
    [JsonProperty("StartDate")]
    public int StartDate;
    [SecondsToDate]
    [JsonProperty("EndDate")]
    public int EndDate;
}
