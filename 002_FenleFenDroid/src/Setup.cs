/*
 * Android setup that prepares scale and style helpers, points the dialog and fingerprint plugins
 * at the current top activity, and registers platform services in the IoC container. It also
 * supplies a custom view presenter and an ImagePath binding for ImageView.
 */
using MvvmCross.Platform;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Droid.Support.V7.AppCompat;

using FenleFen.Core;
using FenleFen.Core.Services;
using FenleFen.Droid.Services;
using FenleFen.Droid.Helpers;
using MvvmCross.Platforms.Android.Presenters;
using Android.Widget;

namespace FenleFen.Droid
{
    public class Setup : MvxAppCompatSetup<App>
    {
        protected override void InitializeFirstChance()
        {
            base.InitializeFirstChance();

            // Initialize Helpers
            ScaleHelper.Instance.Init(ApplicationContext);
            StyleHelper.Instance.Init(ApplicationContext);

            // Initialize Dialogs
            Acr.UserDialogs.UserDialogs.Init(() => Mvx.IoCProvider.Resolve<MvvmCross.Platforms.Android.IMvxAndroidCurrentTopActivity>().Activity);

            // Initialize FingerPrint
            Plugin.Fingerprint.CrossFingerprint.SetCurrentActivityResolver(() => Mvx.IoCProvider.Resolve<MvvmCross.Platforms.Android.IMvxAndroidCurrentTopActivity>().Activity);
            Plugin.Fingerprint.CrossFingerprint.SetDialogFragmentType<MyCustomDialogFragment>();

            // Initialize Services
            Mvx.IoCProvider.RegisterType<IKeyboardService, AndroidKeyboardService>();
            Mvx.IoCProvider.RegisterType<IPdfService, AndroidPdfService>();
            Mvx.IoCProvider.RegisterType<Core.Services.IFileService, AndroidFileService>();
            // AndroidFileService serves both file interfaces; with RegisterType, each resolve
            // creates its own instance.
            Mvx.IoCProvider.RegisterType<Core.File.IFileViewer, AndroidFileService>();
            Mvx.IoCProvider.RegisterType<Core.Api.Services.IDeviceInfo, AndroidDeviceInfo>();
            Mvx.IoCProvider.RegisterType<IMapsService, AndroidMapsService>();
            // A factory is used so that each AndroidBrandService is initialized with the
            // application context before it is returned.
            Mvx.IoCProvider.RegisterType<IBrandService>(() =>
            {
                var svc = new AndroidBrandService();
                svc.Initialize(base.ApplicationContext);
                return svc;
            });
        }

        protected override IMvxAndroidViewPresenter CreateViewPresenter()
        {
            return new CustomAppCompatViewPresenter(AndroidViewAssemblies);
        }

        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            // Calling base first keeps the standard target factories and adds the custom one
            // alongside them.
            base.FillTargetFactories(registry);

            // Bindings that target ImagePath on an ImageView are handled by
            // MvxImageViewImagePathTargetBinding.
            registry.RegisterCustomBindingFactory<ImageView>("ImagePath", imageView =>
            {
                return new MvxImageViewImagePathTargetBinding(imageView);
            });
        }
    }
}
