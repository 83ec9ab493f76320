/*
 * Reads a JSON value of any type as a lenient boolean from its string form. Writes values back
 * unchanged.
 */
using Newtonsoft.Json;

using System;

namespace FenleFen.Core.Helpers
{
    public class ParseToBooleanConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // It accepts every type, so it only takes effect where it is attached to a member
            // explicitly.
            return true;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var value = serializer.Deserialize<string>(reader);
            // A null, empty or whitespace value counts as false.
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }
            var trimmedLowerValue = value.Trim().ToLower();
            // After trimming and lowercasing, " No " becomes "no" and gives false. Any other text,
            // such as "yes", "2" or "maybe", gives true.
            if (trimmedLowerValue == "false" || trimmedLowerValue == "no" || trimmedLowerValue == "0")
            {
                return false;
            }

            return true;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }
    }
}
