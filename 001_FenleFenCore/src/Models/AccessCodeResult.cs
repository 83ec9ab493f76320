/*
 * JSON result that holds an access code and whether an SMS step is required. With opt-in
 * serialization, only the two attributed properties are mapped, and sms_required goes through
 * ParseToBooleanConverter to become a bool.
 */
using FenleFen.Core.Resources;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using FenleFen.Core.Helpers;

namespace FenleFen.Core.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class AccessCodeResult
	{
		public AccessCodeResult()
		{
		}

		[JsonProperty("access_code")]
		public string AccessCode { get; set; }

        [JsonProperty("sms_required")]
        [JsonConverter(typeof(ParseToBooleanConverter))]
        public bool SMSRequired { get; set; }
	}
}
