// Stand-in for MvvmCross's Android layer (MvvmCross.Droid.*, MvvmCross.Platforms.Android.*): the
// application and setup, activities and fragments bound to their view models, the presentation
// attributes and a presenter that honours them, the drawer toggle and the splash screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using FenleFen.Stubs;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Core.Navigation;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Views.Attributes;
using MvvmCross.Navigation;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.IoC;
using MvvmCross.Platform.Plugins;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Droid.Views.Attributes
{
	public abstract class MvxBasePresentationAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class MvxActivityPresentationAttribute : MvxBasePresentationAttribute
	{
		public Bundle Extras { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class MvxFragmentPresentationAttribute : MvxBasePresentationAttribute
	{
		public MvxFragmentPresentationAttribute(Type activityHostViewModelType = null, int fragmentContentId = global::Android.Resource.Id.Content)
		{
			ActivityHostViewModelType = activityHostViewModelType;
			FragmentContentId = fragmentContentId;
		}

		public Type ActivityHostViewModelType { get; }
		public int FragmentContentId { get; }
	}
}

namespace MvvmCross.Platforms.Android
{
	public interface IMvxAndroidCurrentTopActivity
	{
		Activity Activity { get; }
	}

	public class MvxAndroidCurrentTopActivity : IMvxAndroidCurrentTopActivity
	{
		public Activity Activity => Screen.Top;
	}
}

namespace MvvmCross.Platforms.Android.Presenters
{
	public interface IMvxAndroidViewPresenter : IMvxViewPresenter
	{
	}
}

namespace MvvmCross.Droid.Support.V4
{
	/// <summary>A fragment bound to its view model; the presenter hands the view model in.</summary>
	public class MvxFragment<TViewModel> : global::Android.Support.V4.App.Fragment, IMvxBindingContextOwner, IMvxFragmentView where TViewModel : class, IMvxViewModel
	{
		protected MvxFragment()
		{
		}

		public IMvxBindingContext BindingContext { get; set; } = new MvxBindingContext();

		public TViewModel ViewModel
		{
			get => (TViewModel)BindingContext.DataContext;
			set
			{
				BindingContext.DataContext = value;
				OnViewModelSet();
			}
		}

		IMvxViewModel IMvxFragmentView.ViewModel
		{
			get => ViewModel;
			set => ViewModel = (TViewModel)value;
		}

		public virtual void OnViewModelSet()
		{
		}
	}

	public interface IMvxFragmentView
	{
		IMvxViewModel ViewModel { get; set; }
	}
}

namespace MvvmCross.Droid.Support.V7.AppCompat
{
	using MvvmCross.Droid.Support.V4;
	using MvvmCross.Binding.Droid.BindingContext;

	public interface IMvxActivityView
	{
		IMvxViewModel ViewModel { get; }
	}

	/// <summary>An activity bound to its view model: the one the presenter made for it, else one loaded for it.</summary>
	public class MvxAppCompatActivity<TViewModel> : global::Android.Support.V7.App.AppCompatActivity, IMvxBindingContextOwner, IMvxActivityView where TViewModel : class, IMvxViewModel
	{
		public IMvxBindingContext BindingContext { get; set; } = new MvxBindingContext();

		public TViewModel ViewModel
		{
			get => (TViewModel)BindingContext.DataContext;
			set
			{
				BindingContext.DataContext = value;
				OnViewModelSet();
			}
		}

		IMvxViewModel IMvxActivityView.ViewModel => ViewModel;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			ViewModel = (TViewModel)(MvxAppCompatViewPresenter.TakeViewModel(Intent)
				?? Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(typeof(TViewModel), null, false));
		}

		protected virtual void OnViewModelSet()
		{
		}

		public override void SetContentView(int layoutResId)
		{
			SetContentView(this.BindingInflate(layoutResId, null));
		}

		protected override void OnStart()
		{
			base.OnStart();
			(Mvx.Resolve<IMvxViewPresenter>() as MvxAppCompatViewPresenter)?.ShowPendingFragments(this);
		}
	}

	/// <summary>The launcher: runs the setup, then the app start.</summary>
	public class MvxSplashScreenAppCompatActivity : global::Android.Support.V7.App.AppCompatActivity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			MvxSetup.Instance.EnsureInitialized(ApplicationContext);
			Mvx.Resolve<IMvxAppStart>().Start();
			Finish();
		}
	}

	public class MvxAppCompatApplication<TSetup, TApp> : Application where TSetup : MvxAppCompatSetup<TApp>, new() where TApp : class, IMvxApplication, new()
	{
		public MvxAppCompatApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			MvxSetup.Instance = new TSetup();
		}
	}

	public abstract class MvxSetup
	{
		public static MvxSetup Instance { get; set; }
		public abstract void EnsureInitialized(Context applicationContext);
	}

	/// <summary>
	/// Fills a new IoC container: the framework's services, then InitializeFirstChance, the plugins the
	/// app's bootstrap actions name, the presenter, the binding factories, and last the app itself.
	/// </summary>
	public class MvxAppCompatSetup<TApp> : MvxSetup where TApp : class, IMvxApplication, new()
	{
		bool initialized;

		protected Context ApplicationContext { get; private set; }

		protected virtual IEnumerable<Assembly> AndroidViewAssemblies => new[] { GetType().Assembly };

		public override void EnsureInitialized(Context applicationContext)
		{
			if (initialized)
				return;
			initialized = true;
			ApplicationContext = applicationContext;
			Mvx.IoCProvider = new MvxIoCContainer();
			Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(new MvxMainThreadDispatcher());
			Mvx.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader(null));
			Mvx.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService(null, Mvx.Resolve<IMvxViewModelLoader>()));
			Mvx.RegisterSingleton<IMvxAndroidCurrentTopActivity>(new MvxAndroidCurrentTopActivity());
			var registry = new MvxTargetBindingFactoryRegistry();
			Mvx.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(registry);

			InitializeFirstChance();
			foreach (var bootstrap in GetType().Assembly.CreatableTypes().Where(t => typeof(IMvxBootstrapAction).IsAssignableFrom(t)))
				((IMvxBootstrapAction)Activator.CreateInstance(bootstrap)).Run();
			var presenter = CreateViewPresenter();
			Mvx.RegisterSingleton<IMvxViewPresenter>(presenter);
			Mvx.RegisterSingleton<IMvxAndroidViewPresenter>(presenter);
			FillTargetFactories(registry);

			var app = new TApp();
			Mvx.RegisterSingleton<IMvxApplication>(app);
			app.Initialize();
		}

		protected virtual void InitializeFirstChance()
		{
		}

		protected virtual IMvxAndroidViewPresenter CreateViewPresenter() => new MvxAppCompatViewPresenter(AndroidViewAssemblies);

		protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
		{
		}
	}

	/// <summary>
	/// Shows a view model in the view that names it: an activity is started; a fragment goes into its
	/// container in the host activity (started first when it isn't on top). A fragment put over another
	/// in the same container goes on the back stack.
	/// </summary>
	public class MvxAppCompatViewPresenter : IMvxAndroidViewPresenter
	{
		static readonly Dictionary<Intent, IMvxViewModel> viewModelsForIntents = new Dictionary<Intent, IMvxViewModel>();
		readonly Dictionary<Type, Type> viewsForViewModels = new Dictionary<Type, Type>();
		readonly List<MvxViewModelRequest> pendingFragments = new List<MvxViewModelRequest>();

		public MvxAppCompatViewPresenter(IEnumerable<Assembly> androidViewAssemblies)
		{
			foreach (var type in androidViewAssemblies.SelectMany(a => a.GetTypes()).Where(t => !t.IsAbstract))
			{
				var viewModelType = ViewModelTypeOf(type);
				// Only views that carry a presentation attribute are mapped here, so showing the
				// view model of an activity without one throws KeyNotFoundException. MvvmCross
				// instead treats an activity with no attribute as a plain activity presentation.
				if (viewModelType != null && type.GetCustomAttribute<MvxBasePresentationAttribute>() != null)
					viewsForViewModels[viewModelType] = type;
			}
		}

		static Type ViewModelTypeOf(Type view)
		{
			for (var t = view; t != null; t = t.BaseType)
				if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(MvxAppCompatActivity<>) || t.GetGenericTypeDefinition() == typeof(MvxFragment<>)))
					return t.GetGenericArguments()[0];
			return null;
		}

		public static IMvxViewModel TakeViewModel(Intent intent)
		{
			if (intent == null || !viewModelsForIntents.TryGetValue(intent, out var viewModel))
				return null;
			viewModelsForIntents.Remove(intent);
			return viewModel;
		}

		protected Type ViewTypeOf(Type viewModelType) => viewsForViewModels.TryGetValue(viewModelType, out var view)
			? view : throw new KeyNotFoundException("No view for " + viewModelType.Name);

		protected static Activity CurrentActivity => Screen.Top;

		public virtual void Show(MvxViewModelRequest request)
		{
			var view = ViewTypeOf(request.ViewModelType);
			var attribute = view.GetCustomAttribute<MvxBasePresentationAttribute>();
			if (attribute is MvxFragmentPresentationAttribute fragment)
				ShowFragment(fragment, request);
			else
				ShowIntent(CreateIntentForRequest(request), CreateActivityTransitionOptions(null, attribute as MvxActivityPresentationAttribute, request));
		}

		protected Intent CreateIntentForRequest(MvxViewModelRequest request)
		{
			var intent = new Intent(Application.Context, ViewTypeOf(request.ViewModelType));
			if (request.ViewModelInstance != null)
				viewModelsForIntents[intent] = request.ViewModelInstance;
			return intent;
		}

		/// <summary>
		/// This stub always returns null. MvvmCross builds the activity options from the attribute
		/// and the request here.
		/// </summary>
		protected Bundle CreateActivityTransitionOptions(Intent intent, MvxActivityPresentationAttribute attribute, MvxViewModelRequest request) => null;

		/// <summary>
		/// The bundle is ignored, and the attribute's Extras never reach the intent. MvvmCross
		/// starts the activity with those options and puts the attribute's extras into the intent.
		/// </summary>
		protected void ShowIntent(Intent intent, Bundle bundle)
		{
			(CurrentActivity ?? (Context)Application.Context).StartActivity(intent);
		}

		void ShowFragment(MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
		{
			var host = attribute.ActivityHostViewModelType == null ? null : ViewTypeOf(attribute.ActivityHostViewModelType);
			if (host == null || host.IsInstanceOfType(CurrentActivity))
			{
				PutFragment((global::Android.Support.V4.App.FragmentActivity)CurrentActivity, attribute.FragmentContentId, request);
				return;
			}
			pendingFragments.Add(request);
			Show(new MvxViewModelRequest(attribute.ActivityHostViewModelType));
		}

		/// <summary>Fragments waiting for this host activity go in once it has its layout.</summary>
		public void ShowPendingFragments(Activity activity)
		{
			foreach (var request in pendingFragments.ToList())
			{
				var attribute = ViewTypeOf(request.ViewModelType).GetCustomAttribute<MvxFragmentPresentationAttribute>();
				if (!ViewTypeOf(attribute.ActivityHostViewModelType).IsInstanceOfType(activity))
					continue;
				pendingFragments.Remove(request);
				PutFragment((global::Android.Support.V4.App.FragmentActivity)activity, attribute.FragmentContentId, request);
			}
		}

		void PutFragment(global::Android.Support.V4.App.FragmentActivity activity, int containerId, MvxViewModelRequest request)
		{
			var fragment = (global::Android.Support.V4.App.Fragment)Activator.CreateInstance(ViewTypeOf(request.ViewModelType));
			((IMvxFragmentView)fragment).ViewModel = request.ViewModelInstance
				?? Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(request.ViewModelType, null, false);
			var manager = activity.SupportFragmentManager;
			var transaction = manager.BeginTransaction().Replace(containerId, fragment, request.ViewModelType.Name);
			// Here the transaction joins the back stack whenever the container already holds a
			// fragment. MvvmCross's fragment attribute has an AddToBackStack flag, false by
			// default, and that flag decides it instead.
			if (manager.FindFragmentById(containerId) != null)
				transaction.AddToBackStack(request.ViewModelType.Name);
			transaction.Commit();
		}

		/// <summary>
		/// Every hint is ignored in this stub. MvvmCross's Android presenter acts on hints such as
		/// MvxClosePresentationHint by closing the matching view.
		/// </summary>
		public virtual void ChangePresentation(MvxPresentationHint hint)
		{
		}

		/// <summary>A fragment's view model leaves by popping the back stack; an activity's by finishing.</summary>
		public virtual void Close(IMvxViewModel viewModel)
		{
			foreach (var activity in Screen.Activities.ToList())
			{
				if ((activity as IMvxActivityView)?.ViewModel == viewModel)
				{
					activity.Finish();
					return;
				}
				var manager = (activity as global::Android.Support.V4.App.FragmentActivity)?.SupportFragmentManager;
				if (manager?.Fragments.Any(f => (f as IMvxFragmentView)?.ViewModel == viewModel) == true)
				{
					manager.PopBackStackImmediate();
					return;
				}
			}
		}
	}

	public class ActionBarDrawerEventArgs : EventArgs
	{
		public ActionBarDrawerEventArgs(View drawerView)
		{
			DrawerView = drawerView;
		}

		public View DrawerView { get; }
	}

	public sealed class MvxActionBarDrawerToggle : global::Android.Support.V7.App.ActionBarDrawerToggle
	{
		public MvxActionBarDrawerToggle(Activity activity, global::Android.Support.V4.Widget.DrawerLayout drawerLayout, global::Android.Support.V7.Widget.Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes)
			: base(activity, drawerLayout, toolbar, openDrawerContentDescRes, closeDrawerContentDescRes)
		{
		}

		public new event EventHandler<ActionBarDrawerEventArgs> DrawerOpened;

		public override void OnDrawerOpened(View drawerView)
		{
			base.OnDrawerOpened(drawerView);
			DrawerOpened?.Invoke(this, new ActionBarDrawerEventArgs(drawerView));
		}
	}
}
