/*
 * Bundles a set of agreements with settings for the whole set. Agreements starts empty, while
 * OtherCompanies stays null until it is assigned.
 */
using System.Collections.Generic;

namespace FenleFen.Core.Models
{
	public class AgreementCollection
	{
		public IList<Agreement> Agreements { get; set; } = new List<Agreement>();
		public string ApprovalTest { get; set; }
		public string ConfirmationMethod { get; set; }
		public bool DisableDeponeren { get; set; }
		public IList<AgreementCompanyDTO> OtherCompanies { get; set; }
	}
}
