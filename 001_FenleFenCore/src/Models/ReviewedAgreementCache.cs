/*
 * Keeps the title, company name, id and company id of an Agreement; FromAgreement copies
 * DocumentTitle and BedrijfNaam into Title and CompanyTitle.
 */
namespace FenleFen.Core.Models
{
    public class ReviewedAgreementCache
    {
        public string Title { get; set; }
        public string CompanyTitle { get; set; }
        public string AgreementId { get; set; }
        public int CompanyId { get; set; }
        public static ReviewedAgreementCache FromAgreement(Agreement agreement) 
        {
            return new ReviewedAgreementCache {
                Title = agreement?.DocumentTitle,
                CompanyTitle = agreement?.BedrijfNaam,
                AgreementId = agreement.Id,
                CompanyId = agreement.CompanyId
            };
        }
    }
}
