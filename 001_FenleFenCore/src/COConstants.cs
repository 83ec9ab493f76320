/*
 * Fixed values for the minimum pin code length, push notification registration and a shared
 * endpoint.
 */
using System;

namespace FenleFen.Core
{
	[Obsolete("Clean up/move to Settings in a major release.")]
	public class COConstants
    {
		public const Int32 MinPinCodeLength = 5;

		public const string GoogleSenderID = "<google-sender-id>";
		public const string NotificationServiceName = "xabluwelratra";

		public const string SharedAppIdentifier = "fenlefen-app";
		public const string NotificationHubName = "xabluwelratra";
		public const string NotificationHubEndpoint = "Endpoint=sb://xabluwelratra.servicebus.windows.net/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<shared-access-key>";

		public const string SharedEndpoint = "https://www.portal.example/";

	}
}
