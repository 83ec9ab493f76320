/*
 * Builds the account settings list. Initialize loads the user's display info, the stored biometric
 * setting and whether fingerprint sensing is available. Each setter of those properties discards
 * the cached MenuItems, so the list is rebuilt from current values on its next read. The list
 * holds details, logout and reactivation entries, and an unlock header and switch are added when
 * fingerprint sensing is available. Reactivation disables push, unregisters the device and clears
 * local settings and service state before opening authentication.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using FenleFen.Core.ViewModels.Login;
using FenleFen.Core.ViewModels.Setup;
using MvvmCross.Commands;
using Plugin.Fingerprint;
using Xamarin.Essentials;

namespace FenleFen.Core.ViewModels.Main.More
{
    public class AccountViewModel : BaseViewModel
    {
        public override string AnalyticsName => "Account Settings";
        /// <summary>
        /// Feeds Label_UnlockFingerprint, which is read only when the menu list is rebuilt.
        /// </summary>
        public string Label_UnlockType { get; set; } = "vingerafdruk"; // will be set by platforms
        protected override string GetTitle => "Account";
        public string Label_Details => "Details";
        public string Label_Username => "Gebruikersnaam";
        public string Label_Logout => "Uitloggen";
        public string Label_Unlock => "Ontgrendelen";
        public string Label_UnlockFingerprint => "Inloggen met " + Label_UnlockType;
        string _username;
        bool _showFingerprint;
        bool _enableFingerprint;
        public string Label_Activation => "Activatie";
        public string Label_Reactivate => BrandService.GetCurrentBrand()?.AppName + " opnieuw activeren";
        public string Label_ReactivateDescription => "Let op: Alle huidige gegevens en instellingen in de app gaan verloren.";

        public override async Task Initialize()
        {
            await base.Initialize();
            var clientInfo = await FenleFenService.GetBasicClientInfo();
            // On failure, returning here leaves ShowFingerprint false, so the unlock switch stays
            // hidden.
            if (!clientInfo.Success) return;
            Username = clientInfo.Data.DisplayUserInfo;
            EnableFingerprint = Settings.UseBiometricalAuthentication;
            ShowFingerprint = await CrossFingerprint.Current.IsAvailableAsync();
        }

        /// <summary>
        /// Every assignment resets the menu, even when the value is unchanged.
        /// </summary>
        public string Username { get => _username; set { SetProperty(ref _username, value); ResetMenuItems(); } }
        public bool ShowFingerprint { get => _showFingerprint; set { SetProperty(ref _showFingerprint, value); ResetMenuItems(); } }
        public bool EnableFingerprint { get => _enableFingerprint; set { SetProperty(ref _enableFingerprint, value); ResetMenuItems(); } }

        /// <summary>
        /// Flips the flag first, so ChangeFingerprintCommand stores the new value.
        /// </summary>
        public MvxAsyncCommand ToggleFingerprintCommand => new MvxAsyncCommand(async () =>
        {
            EnableFingerprint = !EnableFingerprint;
            await ChangeFingerprintCommand.ExecuteAsync();
        });
        public MvxAsyncCommand ChangeFingerprintCommand => new MvxAsyncCommand(async () =>
        {
            Settings.UseBiometricalAuthentication = _enableFingerprint;
        });
        public MvxAsyncCommand LogoutCommand => new MvxAsyncCommand(async () =>
        {
            FenleFenService.Clear();
            await NavigationService.Navigate<LoginViewModel>();
        });

        public MvxAsyncCommand ReactivateCommand => new MvxAsyncCommand(async () =>
        {
            // ConfirmAsync is true for "Ok"; cancelling stops before anything is cleared.
            var cancelled = ! await UserDialogs.ConfirmAsync(Label_ReactivateDescription, title: "Wilt u opnieuw activeren?", "Ok", "Annuleren");
            if (cancelled) return;
            // Unsubscribe first
            await Execution.Try(() => MainThread.InvokeOnMainThreadAsync(() => PushService.SetEnabled(false)), null, true, true);
            
            // The device is unregistered before local settings and service state are wiped.
            await FenleFenService.UnregisterCurrentDevice();
            // Clear local caches
            LocalCacheService.ClearAllSettings();
            FenleFenService.Clear();

            await NavigationService.Navigate<AuthenticationViewModel>();
        });


        private ObservableCollection<object> _menuItems;
        /// <summary>
        /// Drops the cached list and notifies the view, which then reads MenuItems and gets a
        /// rebuilt list.
        /// </summary>
        void ResetMenuItems()
        {
            _menuItems = null;
            RaisePropertyChanged(() => MenuItems);
        }
        /// <summary>
        /// Builds the list lazily on the first read after a reset and returns the same instance
        /// until the next reset.
        /// </summary>
        public ObservableCollection<object> MenuItems { get {
                if (_menuItems == null)
                    ResolveMenuItems();
                return _menuItems;

            } }

        void ResolveMenuItems()
        {
            _menuItems = new ObservableCollection<object>(new List<object>()
            {
                LabelItem.CreateHeader(Label_Details),
                PropertyItem.CreateProperty(Label_Username, Username),
                ButtonItem.CreateButton(Label_Logout, LogoutCommand),
                LabelItem.CreateHeader(Label_Activation),
                ButtonItem.CreateButton(Label_Reactivate, ReactivateCommand),
                LabelItem.CreateHint(Label_ReactivateDescription),
            });

            if (ShowFingerprint)
            {
                // Indexes 3 and 4 place the unlock section after the logout button, giving
                // Details, Username, Logout, Unlock, switch, Activation, Reactivate, hint.
                _menuItems.Insert(3, LabelItem.CreateHeader(Label_Unlock));
                // The switch setter updates both the property and the stored setting in one step.
                _menuItems.Insert(4, LabelItem.CreateSwitch(Label_UnlockFingerprint, () => EnableFingerprint, (s) => { EnableFingerprint = s; Settings.UseBiometricalAuthentication = _enableFingerprint; }));
            }
        }
        /// <summary>
        /// Menu-type labels and buttons run their commands; headers, hints, properties and switches
        /// are ignored here.
        /// </summary>
        public MvxAsyncCommand<object> MenuItemClickCommand => new MvxAsyncCommand<object>(async (item) => {
            if (item is LabelItem)
            {
                var labelItem = item as LabelItem;
                if (labelItem.Type == LabelItem.LabelType.Menu)
                {
                    await labelItem.Command?.ExecuteAsync();
                }
            } else if (item is ButtonItem)
            {
                await (item as ButtonItem).Command?.ExecuteAsync();
            }
        });


    }
}
