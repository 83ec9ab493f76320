/*
 * Lists agreement states; Unknown comes first, so it is the default value.
 */
namespace FenleFen.Core.Models
{
    public enum AgreementStatus
    {
        Unknown,
        Approved,
        Rejected
    }
}
