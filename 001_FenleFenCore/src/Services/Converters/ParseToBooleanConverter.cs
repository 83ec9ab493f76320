/*
 * Reads the value as a string and turns it into a boolean; WriteJson writes the value back
 * unchanged.
 */
using System;
using Newtonsoft.Json;

namespace FenleFen.Core.Services.Converters
{
	public class ParseToBooleanConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			return true;
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			var text = serializer.Deserialize<string>(reader);
			if (string.IsNullOrWhiteSpace(text))
				return false;

			// Case and outer spaces are ignored, and only "false", "no" and "0" give false, so
			// "Yes", "1" or "maybe" give true; null or blank text gives false.
			var t = text.Trim().ToLower();
			if (t == "false" || t == "no" || t == "0")
				return false;

			return true;
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			serializer.Serialize(writer, value);
		}
	}

}
