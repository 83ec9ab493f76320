/*
 * Opt-in serialization means only the auth_token key is read or written.
 */
using Newtonsoft.Json;

namespace FenleFen.Core.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class AuthTokenResult
	{
		[JsonProperty("auth_token")]
		public string AuthToken { get; set; }
	}
}
