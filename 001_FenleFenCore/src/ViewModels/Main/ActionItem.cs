/*
 * List item that shows either a live Agreement or a cached reviewed one; when an Agreement is
 * present its fields win, otherwise the strings copied from the cache are shown.
 */
using FenleFen.Core.Models;

namespace FenleFen.Core.ViewModels.Main
{
    public class ActionItem
    {
        private string _title;
        private string _subTitle;

        public string Title => Agreement?.DocumentTitle ?? _title;
        public string SubTitle => Agreement?.BedrijfNaam ?? _subTitle;
        private bool _openExternal = false;

        public bool OpenExternal => Agreement?.DocumentNeedsSigning ?? _openExternal;

        public Agreement Agreement { get; }

        /// <summary>
        /// Items built without an Agreement, from the cache or the empty constructor, count as
        /// read-only.
        /// </summary>
        public bool IsReadOnlyAction => Agreement == null;

        public ActionItem() { }

        public ActionItem(Agreement agreement)
        {
            Agreement = agreement;
        }

        public ActionItem(ReviewedAgreementCache agreementCache)
        {
            _title = agreementCache.Title;
            _subTitle = agreementCache.CompanyTitle;
        }
    }
}
