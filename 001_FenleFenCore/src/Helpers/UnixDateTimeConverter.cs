/*
 * Converts between DateTime and JSON seconds since 1970-01-01. On read, it falls back to parsing a
 * date string. JSON null maps to null both ways.
 */
using Newtonsoft.Json;
using System;

namespace FenleFen.Core.Helpers
{
    public class UnixDateTimeConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return true;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            // Stays 0 when the long read fails and the text can't be parsed as a date. That input
            // then comes back as 1970-01-01 00:00:00.
            long unixTime = 0;

            try
            {
                unixTime = serializer.Deserialize<long>(reader);
            }
            catch (Newtonsoft.Json.JsonSerializationException)
            {
                // A string such as an ISO date is parsed with DateTime.TryParse and returned
                // directly, skipping the epoch arithmetic.
                if (DateTime.TryParse(reader.Value as string, out DateTime t))
                {
                    return t;
                }

            }

            // For example, 86400 gives 1970-01-02 00:00:00. The DateTime is built without a Kind.
            var start = new DateTime(1970, 1, 1);
            return start.AddSeconds(unixTime);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                serializer.Serialize(writer, null);
            }
            else
            {
                var date = (DateTime)value;

                var start = new DateTime(1970, 1, 1);
                // Dates before 1970 give a negative span and are rejected with
                // ArgumentOutOfRangeException, so only non-negative seconds are written.
                var diff = date - start;

                if (diff.TotalSeconds < 0)
                {
                    throw new ArgumentOutOfRangeException();
                }

                // The cast drops fractional seconds, so 90.9 seconds is written as 90.
                serializer.Serialize(writer, (long)diff.TotalSeconds);
            }
        }
    }
}
