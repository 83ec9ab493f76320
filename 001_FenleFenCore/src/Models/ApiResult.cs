/*
 * Only members marked for JSON are serialized, and null texts are left out when writing.
 */
using Newtonsoft.Json;

namespace FenleFen.Core.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class ApiResult : IApiResult
	{
		[JsonProperty("error", NullValueHandling = NullValueHandling.Ignore)]
		public string ErrorMessage { get; set; }

		[JsonProperty("message", NullValueHandling = NullValueHandling.Ignore)]
		public string Message { get; set; }

		[JsonProperty("succes", NullValueHandling = NullValueHandling.Ignore)]
		public string SuccessMessage { get; set; }

		/// <summary>
		/// Prefers the success text and falls back to Message when that text is null or empty.
		/// </summary>
		public string GetSuccessMessage() => !string.IsNullOrEmpty(SuccessMessage) ? SuccessMessage : Message;
	}
}
