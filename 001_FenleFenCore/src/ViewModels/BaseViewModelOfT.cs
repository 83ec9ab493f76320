/*
 * Two abstract base view models hold the same helpers: one takes a navigation parameter and
 * returns a result, the other takes only a parameter. Both expose a localised text source, loading
 * and refreshing flags that raise change notifications, and a route to the menu. Both also offer a
 * reload command backed by the overridable ReloadData, main-thread dispatch, and exception
 * reporting. Severity sets how loudly HandleException reacts.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using FenleFen.Core.Api.Exceptions;
using FenleFen.Core.Helpers;
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.WeakSubscription;

namespace FenleFen.Core.ViewModels
{
    /// <summary>
    /// Only Severe makes HandleException show anything; Minor and Moderate produce no dialog.
    /// </summary>
    public enum Severity
    {
        Minor,
        Moderate,
        Severe
    }

    public abstract class BaseViewModel<TParameter, TResult> : MvxViewModel<TParameter, TResult>, IBaseViewModel
    {
        /// <summary>
        /// A new binder is built on each read, keyed by the concrete subclass name, so each view
        /// model looks up its texts under its own type name within the shared namespace.
        /// </summary>
        public IMvxLanguageBinder TextSource =>
            new MvxLanguageBinder(Settings.DefaultLocalisationNamespaceKey, GetType().Name);

        public string ErrorTitle => this.LocalisedText("error");

        public virtual string Title => string.Empty;

        public virtual string AppNameTitle => Settings.AppName;

        private bool _isLoading;
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                SetProperty(ref _isLoading, value);
            }
        }

        private bool isRefreshing;
        public virtual bool IsRefreshing
        {
            get { return isRefreshing; }
            set
            {
                SetProperty(ref isRefreshing, value);
            }
        }

        public void ShowMenu()
        {
            ShowViewModel<MenuViewModel>();
        }

        /// <summary>
        /// A new command object is created on every read. The default ReloadData completes at once,
        /// so the command has no effect until a subclass overrides it.
        /// </summary>
        public MvxAsyncCommand ReloadCommand => new MvxAsyncCommand(async () => 
            await ReloadData());

        public virtual Task ReloadData() => Task.FromResult(0);

        /// <summary>
        /// Returns false when the resolved dispatcher is null. Otherwise it returns whatever the
        /// dispatcher reports for the queued action.
        /// </summary>
        protected bool RunOnMainThread(Action action)
        {
            var dispatcher = Mvx.Resolve<IMvxMainThreadDispatcher>();
            if (dispatcher == null)
            {
                return false;
            }

            return dispatcher.RequestMainThreadAction(action);
        }

        /// <summary>
        /// The override message, when given, replaces the exception text. The alert task is not
        /// awaited, so the method returns before the user dismisses the dialog.
        /// </summary>
        protected void HandleException(Exception ex, Severity severity = Severity.Minor, string overrideMessage = null)
        {
			string messageToShow = overrideMessage ?? ex.Message;

            if (severity == Severity.Severe) {
                UserDialogs.Instance.AlertAsync(messageToShow);
            }
        }
    }

    /// <summary>
    /// Repeats the members of the class above line for line, so a change made to one class does not
    /// carry over to the other.
    /// </summary>
    public abstract class BaseViewModel<TParameter> : MvxViewModel<TParameter>, IBaseViewModel
    {
        public IMvxLanguageBinder TextSource =>
            new MvxLanguageBinder(Settings.DefaultLocalisationNamespaceKey, GetType().Name);

        public string ErrorTitle => this.LocalisedText("error");

        public virtual string Title => string.Empty;

        public virtual string AppNameTitle => Settings.AppName;

        private bool _isLoading;
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                SetProperty(ref _isLoading, value);
            }
        }

        private bool isRefreshing;
        public virtual bool IsRefreshing
        {
            get { return isRefreshing; }
            set
            {
                SetProperty(ref isRefreshing, value);
            }
        }

        public void ShowMenu()
        {
            ShowViewModel<MenuViewModel>();
        }

        public MvxAsyncCommand ReloadCommand => new MvxAsyncCommand(async () =>
            await ReloadData());

        public virtual Task ReloadData() => Task.FromResult(0);

        protected bool RunOnMainThread(Action action)
        {
            var dispatcher = Mvx.Resolve<IMvxMainThreadDispatcher>();
            if (dispatcher == null)
            {
                return false;
            }

            return dispatcher.RequestMainThreadAction(action);
        }

        protected void HandleException(Exception ex, Severity severity = Severity.Minor, string overrideMessage = null)
        {
			string messageToShow = overrideMessage ?? ex.Message;

            if (severity == Severity.Severe) {
                UserDialogs.Instance.AlertAsync(messageToShow);
            }
        }
    }

}
