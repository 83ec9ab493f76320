/*
 * Gives view models a refresh that runs the first time their view appears, and tracks whether a
 * refresh is running so the view can bind to it. The refresh command sets the done flag and
 * IsRefreshing, calls RefreshStarted and then the subclass's RefreshCommandImplementation. A
 * finally block clears IsRefreshing and calls RefreshFinished, so the state resets even if the
 * implementation throws. When LockedRefresh is true, one semaphore shared by every instance lets
 * only one locked refresh run at a time.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Commands;

namespace FenleFen.Core.ViewModels
{
    public abstract class BaseRefreshableViewModel : BaseViewModel, IRefreshableViewModel
    {
        private bool _isRefreshing;

        public abstract Task RefreshCommandImplementation();

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // Only the first appearance starts a refresh, because the command sets
            // _initialRefreshDone before doing any work.
            if (StartInitialRefreshOnViewAppeared && !_initialRefreshDone)
            {
                RefreshCommand.Execute();
            }
        }

        public virtual Task RefreshStarted()
        {
            RefreshStartedAction?.Invoke();

            return Task.CompletedTask;
        }

        public virtual Task RefreshFinished()
        {
            RefreshFinishedAction?.Invoke();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Static with a count of one, so every instance of every derived type waits on this same
        /// semaphore.
        /// </summary>
        private static readonly SemaphoreSlim semaphoreSlim = new SemaphoreSlim(1, 1);

        /// <summary>
        /// The getter builds a new command each time the property is read.
        /// </summary>
        public MvxAsyncCommand RefreshCommand => new MvxAsyncCommand(async () =>
        {
            try
            {
                if (LockedRefresh)
                    await semaphoreSlim.WaitAsync();

                _initialRefreshDone = true;
                IsRefreshing = true;

                await RefreshStarted();
                await RefreshCommandImplementation();
            }
            finally
            {
                IsRefreshing = false;
                await RefreshFinished();

                if (LockedRefresh)
                    semaphoreSlim.Release();
            }
        });

        /// <summary>
        /// Calls the implementation directly, so IsRefreshing, the done flag, the lock and the
        /// start and finish hooks are all left untouched.
        /// </summary>
        public async Task SilentRefresh()
        {
            await RefreshCommandImplementation();
        }

        protected virtual bool StartInitialRefreshOnViewAppeared { get; } = true;
        protected virtual bool LockedRefresh { get; }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                // The dependent properties are raised only when the value actually changes.
                if (SetProperty(ref _isRefreshing, value))
                {
                    RaisePropertyChanged(() => IsNotRefreshing);
                    RaisePropertyChanged(() => ShowEmptyLabel);
                }
            }
        }

        public bool IsNotRefreshing => !IsRefreshing;

        private bool _initialRefreshDone;

        /// <summary>
        /// False before the first refresh and while one runs; true once a refresh has finished.
        /// </summary>
        public virtual bool ShowEmptyLabel => IsNotRefreshing && _initialRefreshDone;

        private string _emptyLabel;

        public virtual string EmptyLabel
        {
            get => _emptyLabel;
            set => SetProperty(ref _emptyLabel, value);
        }

        public Action RefreshFinishedAction { get; set; }
        public Action RefreshStartedAction { get; set; }
    }
}
