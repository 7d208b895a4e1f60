/// <summary>
/// Turns a VehicleCostDataStruct into a flat JSON object and back again. WriteJson writes the enum
/// as its name and spreads Cost1 and Cost2 across eight AltNCostM properties. ReadJson rebuilds two
/// four-element arrays from those same keys. The property names in the two methods must match
/// exactly, or a file that was written cannot be read back.
/// </summary>
public class VehicleCostDataStructConverter : Newtonsoft.Json.JsonConverter
{
    public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
    {
        // Cost1 and Cost2 each need at least four elements, or the indexing below throws; any
        // elements past index 3 are silently left out of the JSON.
        var data = (VehicleCostDataStruct)value;
        var obj = new Newtonsoft.Json.Linq.JObject
        {
            new Newtonsoft.Json.Linq.JProperty("Name_ID", data.NameID),
            new Newtonsoft.Json.Linq.JProperty("ENUM_ID", data.enumID.ToString()),

            new Newtonsoft.Json.Linq.JProperty("Alt1Cost1", data.Cost1[0]),
            new Newtonsoft.Json.Linq.JProperty("Alt2Cost1", data.Cost1[1]),
            new Newtonsoft.Json.Linq.JProperty("Alt3Cost1", data.Cost1[2]),
            new Newtonsoft.Json.Linq.JProperty("Alt4Cost1", data.Cost1[3]),

            new Newtonsoft.Json.Linq.JProperty("Alt1Cost2", data.Cost2[0]),
            new Newtonsoft.Json.Linq.JProperty("Alt2Cost2", data.Cost2[1]),
            new Newtonsoft.Json.Linq.JProperty("Alt3Cost2", data.Cost2[2]),
            new Newtonsoft.Json.Linq.JProperty("Alt4Cost2", data.Cost2[3]),

            new Newtonsoft.Json.Linq.JProperty("LvlToUnlock", data.LvlToUnlock),
        };
        obj.WriteTo(writer);
    }

    public override object ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, object existingValue,
        Newtonsoft.Json.JsonSerializer serializer)
    {
        var obj = Newtonsoft.Json.Linq.JObject.Load(reader);

        var nameID = (string)obj["Name_ID"];
        // Enum.Parse is case-sensitive here and throws when ENUM_ID is missing or names no
        // Vehicles member; a numeric string is also accepted.
        var enumID = (Vehicles)System.Enum.Parse(typeof(Vehicles), (string)obj["ENUM_ID"]);

        var data = new VehicleCostDataStruct
        {
            NameID = nameID,
            enumID = enumID,
            Cost1 = new int[4],
            Cost2 = new int[4],
        };

        // A missing key yields a null token, and the int cast then throws, so all eight cost
        // properties are required.
        data.Cost1[0] = (int)obj["Alt1Cost1"];
        data.Cost1[1] = (int)obj["Alt2Cost1"];
        data.Cost1[2] = (int)obj["Alt3Cost1"];
        data.Cost1[3] = (int)obj["Alt4Cost1"];

        data.Cost2[0] = (int)obj["Alt1Cost2"];
        data.Cost2[1] = (int)obj["Alt2Cost2"];
        data.Cost2[2] = (int)obj["Alt3Cost2"];
        data.Cost2[3] = (int)obj["Alt4Cost2"];

        // LvlToUnlock is the only optional property; when it is absent the field keeps its default
        // value.
        if (obj["LvlToUnlock"] != null) data.LvlToUnlock = obj["LvlToUnlock"].ToObject<int[]>();

        return data;
    }

    public override bool CanConvert(System.Type objectType) => objectType == typeof(VehicleCostDataStruct);
}
