/*
 * Fixed app settings: brand codes, API base URL, app name, localisation language and namespace,
 * and cache and preference keys.
 */
namespace FenleFen.Core
{
	public static class Settings
	{
		public const string BrandCodeUnbranded = "fenlefen";

		public const string BrandCode = "dordavia";

		/// <summary>
		/// Always true, so IsUnbranded is always false.
		/// </summary>
		public static bool IsBranded => true;

		public static bool IsUnbranded => !IsBranded;

		/// <summary>
		/// App uses this base URL when no custom endpoint is set.
		/// </summary>
		public const string ApiBaseUrl = "https://www.portal.example";

		public const string AppName = "Dordavia";

		public const string LocalisationLanguage = "nl";

		/// <summary>
		/// SessionExpirationNavigationHandler reads its error texts under this namespace.
		/// </summary>
		public const string DefaultLocalisationNamespaceKey = "FenleFen";

		public const string UserCredentialsCacheKey = "UserCredentials";

		public const string DeviceIdCacheKey = "DeviceId";

		public const string UseFingerprintKey = "UseFingerprint";

		public const string PincodeKey = "PincodeKey";

		public const string AppVersion = "1.0.0";

	}
}
