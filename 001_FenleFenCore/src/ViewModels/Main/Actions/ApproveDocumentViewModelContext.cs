/*
 * Navigation parameter for the approve/reject screen: the agreement being judged, and Approve,
 * which is true to approve and the default false to reject.
 */
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using FenleFen.Core.ViewModels.Login;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using FenleFen.Core.Theming;
using FenleFen.Core.Models.Database;
using FenleFen.Core.Models.InterfaceActions;

namespace FenleFen.Core.ViewModels.Main.Actions {
    public class ApproveDocumentViewModelContext {
        public Agreement Agreement { get; set; }
        public bool Approve { get; set; }
    }
}
