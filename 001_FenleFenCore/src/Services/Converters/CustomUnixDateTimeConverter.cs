using System;
using Newtonsoft.Json;

namespace FenleFen.Core.Services.Converters
{
	/// <summary>
	/// CanConvert accepts any type, so attach this converter per property rather than globally.
	/// </summary>
	public class CustomUnixDateTimeConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			return true;
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
				return null;

			long totalSeconds = 0;

			try
			{
				// Unix seconds become local time. For example, 86400 is 1970-01-02 00:00 UTC,
				// shifted to the device's zone.
				totalSeconds = serializer.Deserialize<long>(reader);
			}
			catch (JsonSerializationException)
			{
				// A non-string or unparsable value leaves totalSeconds at 0 and yields MinValue.
				if (DateTime.TryParse(reader.Value as string, out var result))
					return result;
			}

			// Zero is read as "no date".
			if (totalSeconds == 0)
				return DateTime.MinValue;

			var _unixStart = new DateTime(1970, 1, 1);
			return _unixStart.AddSeconds(totalSeconds).ToLocalTime();
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			if (value == null)
			{
				serializer.Serialize(writer, null);
				return;
			}

			var _unixStart = new DateTime(1970, 1, 1);
			// The read date is local time, so it goes back to UTC first; "no date" (MinValue, as
			// read from zero) is written as zero again.
			var diff = (DateTime)value == DateTime.MinValue ? TimeSpan.Zero : ((DateTime)value).ToUniversalTime() - _unixStart;

			// Other dates before 1970 cannot be written and throw.
			if (diff.TotalSeconds < 0)
				throw new ArgumentOutOfRangeException();

			serializer.Serialize(writer, (long)diff.TotalSeconds);
		}
	}

}
