// Stand-in for the SimpleJSON parser bundled with I2 Localization (I2.Loc.SimpleJSON), written for
// this project from the calls in src/. Parsing is handed to Newtonsoft.Json; a JSONNode wraps the
// token. A missing key or index gives an empty node (Count 0, AsInt 0, string null), so chained
// look-ups do not throw.
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace I2.Loc.SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON) => new JSONNode(JToken.Parse(aJSON));
    }

    public class JSONNode
    {
        private readonly JToken _token;

        internal JSONNode(JToken token)
        {
            _token = token;
        }

        public JSONNode this[int aIndex] =>
            new JSONNode(_token is JArray array && aIndex >= 0 && aIndex < array.Count ? array[aIndex] : null);

        public JSONNode this[string aKey] => new JSONNode(_token is JObject obj ? obj[aKey] : null);

        public int Count => _token is JContainer container && !(_token is JProperty) ? container.Count : 0;

        public string Value
        {
            get
            {
                switch (_token)
                {
                    case null:
                        return null;
                    case JValue value when value.Type == JTokenType.Null:
                        return null;
                    case JValue value:
                        return System.Convert.ToString(value.Value, CultureInfo.InvariantCulture);
                    default:
                        return _token.ToString();
                }
            }
        }

        public int AsInt
        {
            get
            {
                string text = Value;
                if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
                {
                    return i;
                }

                return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (int)d : 0;
            }
        }

        public static implicit operator string(JSONNode d) => d?.Value;
    }
}
