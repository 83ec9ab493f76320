/*
 * Setup step where push notifications are enabled or disabled through PushService, which each
 * command resolves from the IoC container, after which both paths go to the main view.
 */
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using FenleFen.Core.Services;
using FenleFen.Core.ViewModels.Main;
using MvvmCross;
using MvvmCross.Commands;
using System.Threading.Tasks;

namespace FenleFen.Core.ViewModels.Setup
{
    public class NotificationSetupViewModel : BaseViewModel
    {
        public override string AnalyticsName { get => "Setup Notification"; }
        protected override string GetTitle => "Notificaties";

        public string Label_Description => $"{BrandService.GetCurrentBrand()?.AppName} verstuurt notificaties voor belangrijke acties die door uw accountant voor u worden klaargezet. Bijvoorbeeld als er een document klaar staat ter accordering.";
        public string Label_Enable => "Notificaties inschakelen";
        public string Label_Skip => "Stap overslaan";

        /// <summary>
        /// Enable and skip differ only in the flag given to SetEnabled.
        /// </summary>
        public MvxAsyncCommand EnableCommand => new MvxAsyncCommand(async () =>
        {
            var push = Mvx.IoCProvider.Resolve<PushService>();
            push.SetEnabled(true);

            await ContinueToNextView();
        });

        public MvxAsyncCommand SkipCommand => new MvxAsyncCommand(async () =>
        {
            var push = Mvx.IoCProvider.Resolve<PushService>();
            push.SetEnabled(false);

            await ContinueToNextView();
        });

        /// <summary>
        /// Loads the brand header image and the basic client info before opening MainViewModel. The
        /// navigation sits inside the same Execution.Try lambda, so an exception in either load
        /// stops it and the user stays on this page.
        /// </summary>
        public async Task ContinueToNextView()
        {
            await Execution.Try(async () =>
            {
                await BrandService.GetHeaderImagePath(false);

                var infoResult = await FenleFenService.GetBasicClientInfo(false);
                
                await NavigationService.Navigate<MainViewModel>();
            }, null, true, true);
        }    
    }
}
