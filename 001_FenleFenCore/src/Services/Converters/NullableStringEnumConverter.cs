/*
 * Reads enums from strings as the base converter does, but any read failure returns the existing
 * value, so an unknown name does not stop deserialization.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace FenleFen.Core.Services.Converters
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
				return existingValue;
			}
		}
	}
}
