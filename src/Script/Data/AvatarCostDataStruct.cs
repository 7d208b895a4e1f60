/*
 * Holds one avatar's cost entry, read from JSON where JsonProperty keys like "Name_ID" fill the C#
 * fields, and serializable by Unity.
 */
using Newtonsoft.Json;

namespace Script.Data
{
    [System.Serializable]
    public struct AvatarCostDataStruct
    {
        [JsonProperty("Name_ID")]
        public string NameID;

        [JsonProperty("Skin_ID")]
        public int SkinID;

        [JsonProperty("Cost1")]
        public int Cost1;

        [JsonProperty("Cost2")]
        public int Cost2;
    }
}
