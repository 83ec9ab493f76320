/*
 * Json.NET target for a response that carries the agreements list, approval and confirmation
 * values, a filing flag and a list of other companies.
 */
using System.Collections.Generic;
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using Newtonsoft.Json;

namespace FenleFen.Core.Api.DTO
{
    public class AgreementCollectionDTO
    {
        [JsonProperty("approval_test")]
        public string ApprovalTest { get; set; }

        [JsonProperty("confirmation_method")]
        public string ConfirmationMethod { get; set; }

        [JsonProperty("disable_deponeren")]
        [JsonConverter(typeof(ParseToBooleanConverter))]
        public bool DisableDeponeren { get; set; }

        [JsonProperty("other_companies_with_eas")]
        public IList<AgreementCompanyDTO> OtherCompanies { get; set; } 

        /// <summary>
        /// A null or absent eas keeps the initial empty list, so Agreements can be enumerated
        /// without a null check. OtherCompanies has no such default and stays null when absent.
        /// </summary>
        [JsonProperty("eas", NullValueHandling = NullValueHandling.Ignore)]
        public IList<AgreementDTO> Agreements { get; set; } = new List<AgreementDTO>();
    }
}
