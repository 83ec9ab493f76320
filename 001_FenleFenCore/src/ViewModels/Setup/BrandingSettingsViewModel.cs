/*
 * Setup step that applies the chosen office's brand and then opens the main view. The office id
 * and brand arrive in Prepare; the brand's company name fills the description, and an extra
 * restart hint is added on Android only.
 */
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using FenleFen.Core.ViewModels.Main;
using MvvmCross.Commands;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace FenleFen.Core.ViewModels.Setup
{
    public class BrandingSettingsViewModelContext
    {
        public int OfficeId { get; set; }
        public Brand Brand { get; set; }
    }

    public class BrandingSettingsViewModel : BaseViewModel<BrandingSettingsViewModelContext>
    {
        private BrandingSettingsViewModelContext _context;

        public override string AnalyticsName { get => "Setup Branding Style"; }
        protected override string GetTitle => "Weergave";

        public string Label_Description => $"De applicatie zal zich nu aanpassen aan de weergave van {_context?.Brand?.Company}. U kunt in het vervolg de applicatie starten met het icoon van {_context?.Brand?.Company}{(DeviceInfo.Platform == DevicePlatform.Android ? "\n\nLet op: Mogelijk moet u de applicatie zelf herstarten" : string.Empty)}";
        public string Label_Continue => "Weergave aanpassen";

        public MvxAsyncCommand ContinueCommand => new MvxAsyncCommand(async () =>
        {
            // Switch to brand of the office
            await SwitchToBrand();

            // And continue to next view
            await NavigationService.Navigate<MainViewModel>();
        });

        /// <summary>
        /// Uses OfficeId from the context, so Prepare must run first, or this throws on the null
        /// context.
        /// </summary>
        public async Task SwitchToBrand()
        {
            // Switch to brand of chosen office
            await BrandService.SwitchToBrand(_context.OfficeId);
            // Waits one second after the switch; ContinueCommand navigates only after this pause
            // ends.
            await Task.Delay(1000);
        }

        public override void Prepare(BrandingSettingsViewModelContext parameter)
        {
            _context = parameter;
        }
    }
}
