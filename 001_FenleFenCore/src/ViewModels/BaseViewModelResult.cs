/*
 * Base for view models that return a result: when the view is destroyed while finishing, a
 * still-pending close task is cancelled so awaiting callers are released before the base cleanup
 * runs.
 */
using System.Threading.Tasks;
using MvvmCross.ViewModels;

#nullable enable
namespace FenleFen.Core.ViewModels
{
    public abstract class BaseViewModelResult<TResult>
        : BaseViewModel
            , IMvxViewModelResult<TResult>
    {
        public TaskCompletionSource<object>? CloseCompletionSource { get; set; }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            if (viewFinishing && CloseCompletionSource?.Task.IsCompleted == false &&
                !CloseCompletionSource.Task.IsFaulted)
                CloseCompletionSource?.TrySetCanceled();

            base.ViewDestroy(viewFinishing);
        }
    }
}
