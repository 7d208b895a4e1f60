/// <summary>
/// Turns a VehicleStyleDataStruct into a flat JSON object and back again. The object holds the enum
/// name and four multipliers under Multiplier1 to Multiplier4. ReadJson requires exactly the keys
/// that WriteJson writes.
/// </summary>
public class VehicleStyleDataStructConverter : Newtonsoft.Json.JsonConverter
{
    public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
    {
        // Mulitpliers must hold at least four entries or the indexing throws; only the first four
        // are written.
        var data = (VehicleStyleDataStruct)value;
        var obj = new Newtonsoft.Json.Linq.JObject
        {
            new Newtonsoft.Json.Linq.JProperty("ENUM_ID", data.enumID.ToString()),

            new Newtonsoft.Json.Linq.JProperty("Multiplier1", data.Mulitpliers[0]),
            new Newtonsoft.Json.Linq.JProperty("Multiplier2", data.Mulitpliers[1]),
            new Newtonsoft.Json.Linq.JProperty("Multiplier3", data.Mulitpliers[2]),
            new Newtonsoft.Json.Linq.JProperty("Multiplier4", data.Mulitpliers[3]),
        };
        obj.WriteTo(writer);
    }

    public override object ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, object existingValue,
        Newtonsoft.Json.JsonSerializer serializer)
    {
        var obj = Newtonsoft.Json.Linq.JObject.Load(reader);

        // The parse is case-sensitive and throws on a missing ENUM_ID or one that is not a
        // Vehicles name.
        var enumID = (Vehicles)System.Enum.Parse(typeof(Vehicles), (string)obj["ENUM_ID"]);

        var data = new VehicleStyleDataStruct
        {
            enumID = enumID,
            Mulitpliers = new float[4]
        };

        // Every multiplier key is required, because a missing key's null token makes the float
        // cast throw; an integer value such as 2 is read as 2.0.
        data.Mulitpliers[0] = (float)obj["Multiplier1"];
        data.Mulitpliers[1] = (float)obj["Multiplier2"];
        data.Mulitpliers[2] = (float)obj["Multiplier3"];
        data.Mulitpliers[3] = (float)obj["Multiplier4"];

        return data;
    }

    public override bool CanConvert(System.Type objectType) => objectType == typeof(VehicleStyleDataStruct);
}
