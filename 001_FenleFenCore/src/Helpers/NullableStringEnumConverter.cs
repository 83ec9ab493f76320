/*
 * Reads enum values from JSON as strings, but never lets a bad value stop the whole
 * deserialization.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace FenleFen.Core.Helpers
{
    public class NullableStringEnumConverter : StringEnumConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            try
            {
                return base.ReadJson(reader, objectType, existingValue, serializer);
            }
            catch (Exception)
            {

                // Any failure, such as an unknown enum name, yields the value the serializer
                // passed in, so the member keeps what it had.
                return existingValue;
            }
        }
    }
}
