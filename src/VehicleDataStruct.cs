/*
 * Holds one vehicle's stats as read from JSON; the JsonProperty keys fix the external names, so a
 * field can be renamed freely but changing a key string stops it matching the data.
 */
using Newtonsoft.Json;
using UnityEngine;

[System.Serializable]
public struct VehicleDataStruct
{
    [JsonProperty("Name_ID")]
    public string NameID;
    
    [JsonProperty("ENUM_ID")]
    public Vehicles enumID;
    
    [JsonProperty("TopSpeed")]
    public int TopSpeed;
    
    [JsonProperty("FullTorque")]
    public int FullTorque;
    
    [JsonProperty("NumberOfGears")]
    public int NumberOfGears;
    
    /// <summary>
    /// The key "Traction" fills TractionControl, and below "Skins" fills NumberOfSkins.
    /// </summary>
    [JsonProperty("Traction")]
    public float TractionControl;
    
    [JsonProperty("Skins")]
    public int NumberOfSkins;

    [JsonProperty("Acceleration")]
    public float Acceleration;
    
    [JsonProperty("Weight")]
    public int Weight;
    
    [JsonProperty("Country")]
    public string CountryOfOrigin;
    
    [JsonProperty("RevTarget")]
    public float RevTarget;
    
    [JsonProperty("SortingOrder")]
    public int SortingOrder;
}
