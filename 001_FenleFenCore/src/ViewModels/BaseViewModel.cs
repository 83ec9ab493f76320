/*
 * Shared base for view models. It provides localized text lookup keyed by the concrete class name,
 * and loading and refreshing flags with change notification. It also offers a reload command that
 * subclasses fill by overriding ReloadData, main-thread dispatch, and exception reporting by
 * severity.
 */
using FenleFen.Core.Helpers;
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;
using MvvmCross.Platform;
using Acr.UserDialogs;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MvvmCross.Platform.Core;

namespace FenleFen.Core.ViewModels
{
	public class BaseViewModel : MvxViewModel, IBaseViewModel
	{
		private bool _isLoading;
		
		public BaseViewModel()
		{
			
		}

		/// <summary>
		/// Builds a new binder on each read, scoped to the runtime type name. A subclass such as
		/// LoginViewModel therefore looks up its own texts.
		/// </summary>
		public IMvxLanguageBinder TextSource => new MvxLanguageBinder(Settings.DefaultLocalisationNamespaceKey, this.GetType().Name);

		public string ErrorTitle => this.LocalisedText("error");

		public virtual string Title => string.Empty;
		public virtual string AppNameTitle => Settings.AppName;
		public bool IsLoading
		{
			get { return _isLoading; }
			set
			{
				SetProperty(ref _isLoading, value);
			}
		}

		bool isRefreshing;
		public virtual bool IsRefreshing
		{
			get { return isRefreshing; }
			set { SetProperty(ref isRefreshing, value); }
		}

		public void ShowMenu()
		{
			ShowViewModel<MenuViewModel>();
		}

		/// <summary>
		/// Each read creates a new command that awaits the virtual ReloadData. The base version
		/// completes at once without doing any work.
		/// </summary>
		public MvxAsyncCommand ReloadCommand => new MvxAsyncCommand(async () => await ReloadData());
		public virtual Task ReloadData()
		{
			return Task.FromResult(0);
		}
		
		/// <summary>
		/// Returns false when no dispatcher is resolved. Otherwise it returns what the dispatcher
		/// reports for the request.
		/// </summary>
		protected bool RunOnMainThread(System.Action action)
		{
			var dispatcher = Mvx.Resolve<IMvxMainThreadDispatcher>();

			if (dispatcher == null)
			{
				return false;
			}
			return dispatcher.RequestMainThreadAction(action, true);
		}

		protected void HandleException(Exception ex, Severity severity = Severity.Minor, string overrideMessage = null)
		{
			var message = overrideMessage ?? ex.Message;

			// Minor shows nothing. Severe starts an alert with the message without awaiting it, so
			// the method returns before the alert is dismissed.
			switch (severity)
			{
				case Severity.Minor:
					break;
				case Severity.Severe:
					UserDialogs.Instance.AlertAsync(message);
					break;
			}
		}
	}

}
