/*
 * Maps a company entry from snake_case JSON keys onto Id, Name and an agreements count.
 */
using Newtonsoft.Json;

namespace FenleFen.Core.Models
{
    public class AgreementCompanyDTO
    {
		[JsonProperty("company_id")]
		public int Id { get; set; }

		[JsonProperty("company_name")]
		public string Name { get; set; }

		[JsonProperty("ea_number")]
		public int AgreementsCount { get; set; }
    }
}
