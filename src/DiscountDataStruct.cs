/*
 * Holds one discount row read from JSON with its kind, a value, a localization key and banner
 * name, plus a shop or car target.
 */
using System;
using Newtonsoft.Json;
using Sirenix.OdinInspector;

/// <summary>
/// Struct holding all data of discounts that is read form Json - Excel table
/// </summary>
[Serializable]
public struct DiscountDataStruct
{
    [JsonProperty("Name_ID")]
    public int NameID;
    [JsonProperty("ENUM_ID")]
    public DiscountType EnumID;
    [JsonProperty("Value")]
    public float Value;
    /// <summary>
    /// Odin's ShowIf shows this field in the inspector only when EnumID is ShopDiscounts, but it is
    /// still serialized for every kind.
    /// </summary>
    [ShowIf("EnumID", DiscountType.ShopDiscounts, true)]
    [JsonProperty("ShopDiscount")]
    public ShopDiscount ShopDiscount;
    [ShowIf("EnumID", DiscountType.CarDiscounts, true)]
    [JsonProperty("CarDiscount")]
    public CarDiscount CarDiscount;
    [JsonProperty("LocalizationKey")]
    public string LocalizationKey;
    [JsonProperty("BannerName")]
    public string BannerName;
}
