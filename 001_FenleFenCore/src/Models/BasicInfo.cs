/*
 * Deserializes the user's basic session data: display info, the active company, the companies the
 * user can choose from, module access and sub-office contact details. Only members marked with
 * JsonProperty take part in JSON.
 */
using Newtonsoft.Json;

namespace FenleFen.Core.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class BasicInfo
	{
		[JsonProperty("display_user_info")]
		public string DisplayUserInfo { get; set; }

		[JsonProperty("logo_location")]
		public string LogoLocation { get; set; }

		/// <summary>
		/// With NullValueHandling.Ignore, a JSON null is skipped and leaves the non-nullable int at
		/// 0. It does not fail the conversion. The same applies to ActiveCompanyId below.
		/// </summary>
		[JsonProperty("company_id", NullValueHandling = NullValueHandling.Ignore)]
        public int CompanyId { get; set; }

        [JsonProperty("active_company_id", NullValueHandling = NullValueHandling.Ignore)]
        public int ActiveCompanyId { get; set; }

        [JsonProperty("active_company_name")]
		public string ActiveCompanyName { get; set; }

		[JsonProperty("available_companies")]
		public Company[] AvailableCompanies { get; set; }

		[JsonProperty("module_access")]
		public Module[] ModuleAccess { get; set; }

		[JsonProperty("suboffice_name")]
		public string SubOfficeName { get; set; }

		[JsonProperty("suboffice_address_line_1")]
		public string SubOfficeAddressLine1 { get; set; }

		[JsonProperty("suboffice_address_line_2")]
		public string SubOfficeAddressLine2 { get; set; }

		[JsonProperty("suboffice_email")]
		public string SubOfficeEmail { get; set; }

		[JsonProperty("suboffice_twitter_account")]
		public string SubOfficeTwitterAccount { get; set; }

		[JsonProperty("suboffice_url")]
		public string SubOfficeUrl { get; set; }

		[JsonProperty("suboffice_phone")]
		public string SubOfficePhone { get; set; }

		/// <summary>
		/// Latitude and longitude arrive as strings and must be parsed before any numeric use.
		/// </summary>
		[JsonProperty("suboffice_lat")]
		public string SubOfficeLatitude { get; set; }

		[JsonProperty("suboffice_lng")]
		public string SubOfficeLongitude { get; set; }

		[JsonProperty("hubname")]
		public string HubName { get; set; }

		[JsonProperty("hubendpoint")]
		public string HubEndpoint { get; set; }

		/// <summary>
		/// One selectable company. Selected has no JsonProperty, so under opt-in serialization it
		/// is local state only and starts false.
		/// </summary>
		[JsonObject(MemberSerialization.OptIn)]
		public class Company
		{
			[JsonProperty("company_id")]
			public int Id { get; set; }

			[JsonProperty("name")]
			public string Name { get; set; }

			public bool Selected { get; set; }
		}

		[JsonObject(MemberSerialization.OptIn)]
		public class Module
		{
			[JsonProperty("module_id")]
			public string ModuleId { get; set; }
		}
	}
}
