/*
 * Screen for turning push notifications on or off. Initialize reads the stored setting, and the
 * switch row or TogglePushCommand flips EnablePush. ChangePushCommand then stores the new setting
 * and registers the push token with the service. MenuItems builds the list rows, and
 * MenuItemClickCommand runs a command only for menu-type rows.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using Microsoft.AppCenter.Crashes;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Plugin.FirebasePushNotification;
using Xamarin.Essentials;

namespace FenleFen.Core.ViewModels.Main.More
{
    public class NotificationsViewModel : BaseViewModel
    {
        public override string AnalyticsName { get { return "Notifications Settings"; } }

        protected override string GetTitle => "Notificaties";

        public string Label_Manage => "Notificaties beheren";

        public string Label_EnablePush => "Notificaties ontvangen";

        public string Label_OpenSettings => "Open berichten in instellingen";

        /// <summary>
        /// Inserts the platform name from DeviceInfo, for example "Android" or "iOS".
        /// </summary>
        public string Label_Explanation => $"Beheer notificaties via de berichtinstellingen van {DeviceInfo.Platform}.";

        private bool _enablePush = false;

        public override Task Initialize()
        {
            // Assigned to the field directly, so loading the stored value raises no change
            // notification.
            _enablePush = PushService.GetEnabled();
            return base.Initialize();
        }

        public bool EnablePush
        {
            get => _enablePush;
            set
                => SetProperty(ref _enablePush, value);
        }

        public MvxAsyncCommand OpenSettingsCommand => new MvxAsyncCommand(async () => OpenSettings());
        public MvxAsyncCommand TogglePushCommand => new MvxAsyncCommand(async () =>
        {
            // The flip must happen first, because ChangePushCommand reads _enablePush and stores
            // that new value.
            EnablePush = !EnablePush;
            await ChangePushCommand.ExecuteAsync();
        });
        public MvxAsyncCommand ChangePushCommand => new MvxAsyncCommand(() =>
            Execution.Try(async () =>
                    {
                        PushService.SetEnabled(_enablePush);
                        await FenleFenService.RegisterPushToken();
                    },
                    asHandled: true
                ));

        public MvxAsyncCommand CopyPushTokenCommand => new MvxAsyncCommand(() =>
            Execution.Try(async () =>
            {
                // Reads the token currently held by the Firebase push plugin and copies it to the
                // system clipboard, with a toast to confirm.
                var token = CrossFirebasePushNotification.Current.Token;
                await Clipboard.SetTextAsync(token);
                UserDialogs.Toast("Push Token copied to clipboard");
            }, asHandled: true, trackErrorAsAnEvent: true));

        /// <summary>
        /// Settable, so the default action of opening the app's system settings page can be
        /// replaced.
        /// </summary>
        public Action OpenSettings { get; set; } = () => AppInfo.ShowSettingsUI();

        /// <summary>
        /// Built anew on every read. Each switch row reads EnablePush through a getter delegate and
        /// writes through its setter delegate.
        /// </summary>
        public List<object> MenuItems => new List<object>()
        {
            LabelItem.CreateHeader(Label_Manage),
            LabelItem.CreateSwitch(Label_EnablePush, () => EnablePush, s =>
            {
                EnablePush = s;
                // Execute starts the async command without awaiting it, so the switch callback
                // returns at once.
                ChangePushCommand.Execute();
            }),
            LabelItem.CreateMenu(Label_OpenSettings, OpenSettingsCommand),
            LabelItem.CreateHint(Label_Explanation),
        };

        public MvxAsyncCommand<object> MenuItemClickCommand => new MvxAsyncCommand<object>(
            async (item) =>
            {
                // Headers, hints and switches are ignored here; only rows of type Menu run their
                // command.
                if (item is LabelItem)
                {
                    var labelItem = item as LabelItem;
                    if (labelItem.Type == LabelItem.LabelType.Menu)
                    {
                        await labelItem.Command?.ExecuteAsync();
                    }
                }
            }
        );
    }
}
