/*
 * An empty, obsolete view model. Because it implements IDoNotNeedLocalisation, it gets no language
 * resource file.
 */
namespace FenleFen.Core.ViewModels
{
    using Plugin.Connectivity;
    using System;
    using FenleFen.Core.Resources;

    [Obsolete]
    public class ApprovalCommentViewModel : BaseViewModel, IDoNotNeedLocalisation
    {
        public ApprovalCommentViewModel()
        {

        }
    }
}
