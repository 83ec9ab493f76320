/*
 * Holds four values for push-token registration; the Refit aliases name the fields, and
 * ToDictionary returns the same four snake_case keys with their values.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Refit;

namespace FenleFen.Core.Services
{
	public class RegisterPushTokenArgs
	{
		[AliasAs("auth_token")]
		public string AuthToken { get; set; }

		[AliasAs("unique_device_id")]
		public string UniqueDeviceId { get; set; }

		[AliasAs("app_identifier")]
		public string AppIdentifier { get; set; }

		[AliasAs("push_token")]
		public string PushToken { get; set; }

		public Dictionary<string, string> ToDictionary()
		{
			return new Dictionary<string, string>
			{
				{ "auth_token", AuthToken },
				{ "unique_device_id", UniqueDeviceId },
				{ "app_identifier", AppIdentifier },
				{ "push_token", PushToken },
			};
		}
	}
}
