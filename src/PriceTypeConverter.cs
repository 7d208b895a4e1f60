/*
 * Converts the PriceType enum to and from four lowercase JSON strings for Json.NET. Writing and
 * reading use the same fixed set of strings, so the four known values round-trip unchanged.
 */
using System;
using Newtonsoft.Json;
using PriceType = Script.Data.Prices_SO.PriceType;

public class PriceTypeConverter : JsonConverter
{
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        var priceType = (PriceType)value;
        switch (priceType)
        {
            case PriceType.Notes:
                writer.WriteValue("notes");
                break;
            case PriceType.Coins:
                writer.WriteValue("coins");
                break;
            case PriceType.Boost:
                writer.WriteValue("boost");
                break;
            case PriceType.Arena:
                writer.WriteValue("arena");
                break;
            default:
                // Any PriceType value outside the four cases fails serialization with a bare
                // Exception.
                throw new Exception();
        }
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        // A non-string token makes this cast throw, and a null token falls through to the default
        // case.
        var itemType = (string)reader.Value;
        // Matching is case-sensitive, so "Coins" or "COINS" reaches the default and throws.
        switch (itemType)
        {
            case "notes":
                return PriceType.Notes;
            case "coins":
                return PriceType.Coins;
            case "boost":
                return PriceType.Boost;
            case "arena":
                return PriceType.Arena;
            default:
                throw new Exception();
        }
    }

    public override bool CanConvert(Type objectType)
    {
        // Only the exact PriceType type is claimed, so other enums keep their usual handling.
        return objectType == typeof(PriceType);
    }
}
