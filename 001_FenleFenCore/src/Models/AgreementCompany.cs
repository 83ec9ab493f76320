/*
 * Holds a company's id, name and agreement count, read from JSON under snake_case keys.
 */
using Newtonsoft.Json;

namespace FenleFen.Core.Models
{
	public class AgreementCompany
	{
		[JsonProperty("company_id")]
		public int Id { get; set; }

		[JsonProperty("company_name")]
		public string Name { get; set; }

		[JsonProperty("ea_number")]
		public int AgreementsCount { get; set; }
	}
}
