/*
 * JSON result that holds either an error text or a success message. Null values are skipped when
 * writing, and a JSON null leaves the property unchanged when reading.
 */
using Newtonsoft.Json;
using FenleFen.Core.Helpers;

namespace FenleFen.Core.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class AccordeerFileResult
	{
		public AccordeerFileResult()
		{
		}

        [JsonProperty("error", NullValueHandling = NullValueHandling.Ignore)]
        public string ErrorMessage { get; set; }

		[JsonProperty("message", NullValueHandling = NullValueHandling.Ignore)]
		public string SuccessMessage { get; set; }
	}
}
