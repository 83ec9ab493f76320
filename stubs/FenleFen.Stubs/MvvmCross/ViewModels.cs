// Stand-in for MvvmCross's view-model layer (MvvmCross.Core.ViewModels, .Core.Navigation, .Core.Views,
// .Platform.Core): property change, commands, view-model lifecycle, navigation with parameters and
// results, presentation hints, the application and its start, and the main-thread dispatcher.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using FenleFen.Stubs;
using MvvmCross.Core.Navigation;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.IoC;
using MvvmCross.ViewModels;

namespace MvvmCross.Platform.Core
{
	public interface IMvxMainThreadDispatcher
	{
		bool RequestMainThreadAction(Action action, bool maskExceptions = true);
	}

	/// <summary>Runs work on the device's main thread: at once when already there (or when no main thread runs), else queued to it.</summary>
	public class MvxMainThreadDispatcher : IMvxMainThreadDispatcher
	{
		public static void Run(Action action)
		{
			if (Device.MainThread.Thread == null || Device.MainThread.IsMainThread)
				action();
			else
				Device.MainThread.Post(action);
		}

		public bool RequestMainThreadAction(Action action, bool maskExceptions = true)
		{
			Run(() =>
			{
				try { action(); }
				catch (Exception e) when (maskExceptions) { Mvx.Error("Exception masked on the main thread: {0}", e); }
			});
			return true;
		}
	}
}

namespace MvvmCross.Core.ViewModels
{
	public class MvxNotifyPropertyChanged : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		public void RaisePropertyChanged(string propertyName)
		{
			var args = new PropertyChangedEventArgs(propertyName);
			MvxMainThreadDispatcher.Run(() => PropertyChanged?.Invoke(this, args));
		}

		public void RaisePropertyChanged<T>(Expression<Func<T>> property)
		{
			var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
			RaisePropertyChanged(((MemberExpression)body).Member.Name);
		}

		public void RaiseAllPropertiesChanged() => RaisePropertyChanged(string.Empty);

		protected bool SetProperty<T>(ref T storage, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
		{
			if (EqualityComparer<T>.Default.Equals(storage, value))
				return false;
			storage = value;
			RaisePropertyChanged(propertyName);
			return true;
		}
	}

	public abstract class MvxPresentationHint
	{
	}

	public interface IMvxCommand : ICommand
	{
		bool CanExecute();
		void Execute();
		void RaiseCanExecuteChanged();
	}

	public interface IMvxAsyncCommand : IMvxCommand
	{
	}

	public class MvxCommandBase
	{
		public event EventHandler CanExecuteChanged;

		public void RaiseCanExecuteChanged() => MvxMainThreadDispatcher.Run(() => CanExecuteChanged?.Invoke(this, EventArgs.Empty));
	}

	public class MvxCommand<T> : MvxCommandBase, IMvxCommand
	{
		readonly Action<T> execute;
		readonly Func<T, bool> canExecute;

		public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
		{
			this.execute = execute;
			this.canExecute = canExecute;
		}

		/// <summary>
		/// A parameter that is not a T reaches canExecute and execute as default(T) in this stub,
		/// where MvvmCross casts or converts it.
		/// </summary>
		public bool CanExecute(object parameter) => canExecute == null || canExecute(parameter is T t ? t : default);
		public bool CanExecute() => CanExecute(null);

		public void Execute(object parameter)
		{
			if (CanExecute(parameter))
				execute(parameter is T t ? t : default);
		}

		public void Execute() => Execute(null);
	}

	public class MvxCommand : MvxCommand<object>
	{
		public MvxCommand(Action execute, Func<bool> canExecute = null)
			: base(_ => execute(), canExecute == null ? null : _ => canExecute())
		{
		}
	}

	public class MvxAsyncCommand<T> : MvxCommandBase, IMvxAsyncCommand
	{
		readonly Func<T, Task> execute;
		readonly Func<T, bool> canExecute;
		int running;

		public MvxAsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null)
		{
			this.execute = execute;
			this.canExecute = canExecute;
		}

		/// <summary>A running command can't run again until it has finished.</summary>
		public bool CanExecute(object parameter) => running == 0 && (canExecute == null || canExecute(parameter is T t ? t : default));
		public bool CanExecute() => CanExecute(null);
		public void Execute(object parameter) => _ = ExecuteAsync(parameter);
		public void Execute() => Execute(null);

		public async Task ExecuteAsync(object parameter = null)
		{
			if (!CanExecute(parameter))
				return;
			running++;
			RaiseCanExecuteChanged();
			try
			{
				await execute(parameter is T t ? t : default);
			}
			catch (Exception e)
			{
				Mvx.Error("Exception in command: {0}", e);
			}
			finally
			{
				running--;
				RaiseCanExecuteChanged();
			}
		}
	}

	public class MvxAsyncCommand : MvxAsyncCommand<object>
	{
		public MvxAsyncCommand(Func<Task> execute, Func<bool> canExecute = null)
			: base(_ => execute(), canExecute == null ? null : _ => canExecute())
		{
		}
	}

	public class MvxNavigatingObject : MvxNotifyPropertyChanged
	{
		protected static MvvmCross.Navigation.MvxNavigationService Navigator => (MvvmCross.Navigation.MvxNavigationService)Mvx.Resolve<IMvxNavigationService>();

		protected bool ShowViewModel<TViewModel>() where TViewModel : IMvxViewModel
		{
			_ = Navigator.Navigate(typeof(TViewModel), null, false);
			return true;
		}

		protected bool ShowViewModel<TViewModel, TParameter>(TParameter parameter) where TViewModel : IMvxViewModel<TParameter> where TParameter : class
		{
			_ = Navigator.Navigate(typeof(TViewModel), parameter, true);
			return true;
		}

		protected bool ChangePresentation(MvxPresentationHint hint)
		{
			Navigator.ChangePresentation(hint);
			return true;
		}

		protected bool Close(IMvxViewModel viewModel)
		{
			_ = Navigator.Close(viewModel);
			return true;
		}
	}

	public interface IMvxViewModel
	{
		void Start();
		void Prepare();
		Task Initialize();
	}

	public interface IMvxViewModel<TParameter> : IMvxViewModel
	{
	}

	public interface IMvxViewModelResult<TResult> : IMvxViewModel
	{
		TaskCompletionSource<object> CloseCompletionSource { get; set; }
	}

	public abstract class MvxViewModel : MvxNavigatingObject, IMvxViewModel
	{
		public virtual void Start() { }
		public virtual void Prepare() { }
		public virtual Task Initialize() => Task.CompletedTask;

		protected void InvokeOnMainThread(Action action) => Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(action);
	}

	public abstract class MvxViewModel<TParameter> : MvxViewModel, IMvxViewModel<TParameter>
	{
		public abstract void Prepare(TParameter parameter);
	}

	public abstract class MvxViewModel<TParameter, TResult> : MvxViewModel<TParameter>, IMvxViewModelResult<TResult>
	{
		public TaskCompletionSource<object> CloseCompletionSource { get; set; }
	}

	public interface IMvxAppStart
	{
		void Start(object hint = null);
	}

	public interface IMvxApplication
	{
		void Initialize();
	}

	public class MvxNavigationServiceAppStart<TViewModel> : IMvxAppStart where TViewModel : IMvxViewModel
	{
		public void Start(object hint = null) => Mvx.Resolve<IMvxNavigationService>().Navigate<TViewModel>();
	}

	public abstract class MvxApplication : IMvxApplication
	{
		public virtual void Initialize() { }

		protected IEnumerable<Type> CreatableTypes() => GetType().Assembly.CreatableTypes();

		protected void RegisterNavigationServiceAppStart<TViewModel>() where TViewModel : IMvxViewModel
		{
			Mvx.RegisterSingleton<IMvxAppStart>(new MvxNavigationServiceAppStart<TViewModel>());
		}
	}
}

namespace MvvmCross.ViewModels
{
	using MvvmCross.Core.ViewModels;

	/// <summary>A request to show a view model: its type and the instance made for it.</summary>
	public class MvxViewModelRequest
	{
		public MvxViewModelRequest(Type viewModelType, IMvxViewModel instance = null)
		{
			ViewModelType = viewModelType;
			ViewModelInstance = instance;
		}

		public Type ViewModelType { get; set; }
		public IMvxViewModel ViewModelInstance { get; set; }
	}

	public interface IMvxViewModelLoader
	{
		IMvxViewModel LoadViewModel(Type viewModelType, object parameter, bool hasParameter);
	}

	/// <summary>Makes a view model and runs its start-up calls in the order MvvmCross 5 does: Init, Start, Prepare, Prepare(parameter), Initialize.</summary>
	public class MvxViewModelLoader : IMvxViewModelLoader
	{
		/// <summary>
		/// The locator collection is ignored. View models are built straight through the IoC
		/// provider, not by a locator taken from the collection as in MvvmCross.
		/// </summary>
		public MvxViewModelLoader(object locatorCollection) { }

		public IMvxViewModel LoadViewModel(Type viewModelType, object parameter, bool hasParameter)
		{
			var viewModel = (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(viewModelType);
			foreach (var init in viewModelType.GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == "Init"))
			{
				// Each public Init gets every parameter's declared default, or null, instead of
				// values taken from a navigation bundle as MvvmCross supplies them.
				var arguments = init.GetParameters().Select(p => p.HasDefaultValue ? p.DefaultValue : null).ToArray();
				init.Invoke(viewModel, arguments);
			}
			viewModel.Start();
			viewModel.Prepare();
			if (hasParameter)
				viewModelType.GetMethods().First(m => m.Name == "Prepare" && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(parameter))
					.Invoke(viewModel, new[] { parameter });
			var initialize = viewModel.Initialize();
			return viewModel;
		}
	}

	// Types that only the linker hint file names.
	public class MvxNullViewModel : MvxViewModel { }
	/// <summary>
	/// The constructor ignores both arguments and the class has no Start, unlike MvvmCross's app
	/// start.
	/// </summary>
	public class MvxAppStart<TViewModel> where TViewModel : IMvxViewModel { public MvxAppStart(IMvxApplication application, IMvxNavigationService navigation) { } }
	public class MvxViewModelViewTypeFinder { public MvxViewModelViewTypeFinder(object lookup, object converter) { } }
	public class MvxViewModelViewLookupBuilder { }
	public class MvxStringDictionaryNavigationSerializer { }
	public class MvxChildViewModelCache { }
}

namespace MvvmCross.Core.Views
{
	using MvvmCross.Core.ViewModels;

	public interface IMvxViewPresenter
	{
		void Show(MvxViewModelRequest request);
		void ChangePresentation(MvxPresentationHint hint);
		void Close(IMvxViewModel viewModel);
	}
}

namespace MvvmCross.Core.Navigation
{
	using MvvmCross.Core.ViewModels;

	public interface IMvxNavigationService
	{
		Task Navigate<TViewModel>() where TViewModel : IMvxViewModel;
		Task Navigate<TViewModel, TParameter>(TParameter parameter) where TViewModel : IMvxViewModel<TParameter>;
		Task<TResult> Navigate<TViewModel, TResult>() where TViewModel : IMvxViewModelResult<TResult>;
		Task<bool> Close(IMvxViewModel viewModel);
	}
}

namespace MvvmCross.Navigation
{
	using MvvmCross.Core.ViewModels;

	/// <summary>Loads the view model, then hands it to the presenter on the main thread.</summary>
	public class MvxNavigationService : IMvxNavigationService
	{
		readonly IMvxViewModelLoader loader;

		public MvxNavigationService(object navigationCache, IMvxViewModelLoader loader)
		{
			// navigationCache is ignored. A null loader is replaced by a default
			// MvxViewModelLoader.
			this.loader = loader ?? new MvxViewModelLoader(null);
		}

		/// <summary>
		/// With no presenter registered, showing, closing and presentation hints are skipped
		/// without error, whereas MvvmCross resolves the presenter and throws when none is
		/// registered.
		/// </summary>
		static IMvxViewPresenter Presenter => Mvx.IoCProvider.CanResolve(typeof(IMvxViewPresenter)) ? Mvx.Resolve<IMvxViewPresenter>() : null;

		public Task<IMvxViewModel> Navigate(Type viewModelType, object parameter, bool hasParameter, Action<IMvxViewModel> beforeShow = null)
		{
			var shown = new TaskCompletionSource<IMvxViewModel>();
			MvxMainThreadDispatcher.Run(() =>
			{
				try
				{
					var viewModel = loader.LoadViewModel(viewModelType, parameter, hasParameter);
					beforeShow?.Invoke(viewModel);
					Presenter?.Show(new MvxViewModelRequest(viewModelType, viewModel));
					shown.SetResult(viewModel);
				}
				catch (Exception e)
				{
					Mvx.Error("Navigation to {0} failed: {1}", viewModelType.Name, e);
					shown.SetException(e);
				}
			});
			return shown.Task;
		}

		public Task Navigate<TViewModel>() where TViewModel : IMvxViewModel => Navigate(typeof(TViewModel), null, false);

		public Task Navigate<TViewModel, TParameter>(TParameter parameter) where TViewModel : IMvxViewModel<TParameter>
			=> Navigate(typeof(TViewModel), parameter, true);

		public async Task<TResult> Navigate<TViewModel, TResult>() where TViewModel : IMvxViewModelResult<TResult>
		{
			var closed = new TaskCompletionSource<object>();
			await Navigate(typeof(TViewModel), null, false, vm => ((IMvxViewModelResult<TResult>)vm).CloseCompletionSource = closed);
			var result = await closed.Task;
			return result is TResult typed ? typed : default;
		}

		/// <summary>A closed view model that was to give a result and gave none gives the default.</summary>
		public Task<bool> Close(IMvxViewModel viewModel)
		{
			MvxMainThreadDispatcher.Run(() => Presenter?.Close(viewModel));
			(viewModel?.GetType().GetProperty("CloseCompletionSource")?.GetValue(viewModel) as TaskCompletionSource<object>)?.TrySetResult(null);
			return Task.FromResult(true);
		}

		public void ChangePresentation(MvxPresentationHint hint) => MvxMainThreadDispatcher.Run(() => Presenter?.ChangePresentation(hint));
	}
}
