/*
 * Setup step that offers biometric unlock. Both commands store the choice in
 * Settings.UseBiometricalAuthentication and then move on to NotificationSetupViewModel, so
 * skipping differs only in the stored flag.
 */
using FenleFen.Core.Helpers;
using MvvmCross.Commands;
using Plugin.Fingerprint.Abstractions;

namespace FenleFen.Core.ViewModels.Setup
{
    public class BiometricalSettingsViewModelContext
    {
        public AuthenticationType AuthenticationType { get; set; }
    }

    public class BiometricalSettingsViewModel : BaseViewModel<BiometricalSettingsViewModelContext>
    {
        private BiometricalSettingsViewModelContext _context;

        public override string AnalyticsName { get => "Setup Biometrical Authentication"; }
        /// <summary>
        /// The title follows the short label, so changing Label_AuthenticationType_short also
        /// renames the page.
        /// </summary>
        protected override string GetTitle => Label_AuthenticationType_short;

        public string Label_Description => $"Maak gebruik van {Label_AuthenticationType_long} om {BrandService.GetCurrentBrand()?.AppName} veilig en gemakkelijk te ontgrendelen. De door u gekozen toegangscode kan altijd gebruikt worden als {Label_AuthenticationType_long} (tijdelijk) niet werkt.";
        
        /// <summary>
        /// The fingerprint wording is a default; both labels are settable and also feed
        /// Label_Description and Label_Enable.
        /// </summary>
        public string Label_AuthenticationType_short { get; set; } = "Vingerafdruk";
        public string Label_AuthenticationType_long { get; set; } = "uw vingerafdruk";
        public string Label_Enable => $"{Label_AuthenticationType_short} inschakelen";
        public string Label_Skip => "Stap overslaan";


        /// <summary>
        /// Holds the context given to Prepare, including the AuthenticationType detected by
        /// PinCodeViewModel; it is null before Prepare runs.
        /// </summary>
        public BiometricalSettingsViewModelContext Context => _context;


        public MvxAsyncCommand EnableCommand => new MvxAsyncCommand(() =>
        {
            Settings.UseBiometricalAuthentication = true;

            return NavigationService.Navigate<NotificationSetupViewModel>();
        });

        public MvxAsyncCommand SkipCommand => new MvxAsyncCommand(() =>
        {
            Settings.UseBiometricalAuthentication = false;

            return NavigationService.Navigate<NotificationSetupViewModel>();
        });


        /// <summary>
        /// Stores the context for later reads through Context.
        /// </summary>
        public override void Prepare(BiometricalSettingsViewModelContext context)
        {
            _context = context;
        }
    }
}
