/*
 * Lists four dossier orderings: by document name or date, ascending or descending.
 */
namespace FenleFen.Core.Api.Services
{
    public enum DossierSortOrder
    {
        docname_asc,
        docname_desc,
        docdate_desc,
        docdate_asc
    }
}
