/*
 * Supplies the More tab's list: an account section linking to account details, a settings section
 * linking to notifications, and an about section showing the version. MenuItems builds a fresh
 * list on every read, so raising its change rebuilds it. Theme and brand commands let the user
 * pick a theme id of the current brand, or a brand id, from action sheets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenleFen.Core.Models;
using MvvmCross.Commands;
using Xamarin.Essentials;
using FenleFen.Core.ViewModels.Main.More;
using FenleFen.Core.Helpers;

namespace FenleFen.Core.ViewModels.Main
{
    public class MoreViewModel : BaseViewModel
    {
        /// <summary>
        /// Null analytics name for a screen that is not tracked.
        /// </summary>
        public override string AnalyticsName => null; // not visible
        protected override string GetTitle => "Meer";
        public string Label_Account => "Account";
        public string Label_Details => "Details";
        public string Label_Settings => "Instellingen";
        public string Label_Notificiations => "Notificaties";
        public string Label_About => "Over";
        public string Label_Version => "Versie";

        public MvxAsyncCommand AccountCommand => new MvxAsyncCommand(async () =>
        {
            await NavigationService.Navigate<AccountViewModel>();
        });

        public MvxAsyncCommand NotificationsCommand => new MvxAsyncCommand(async () =>
        {
            await NavigationService.Navigate<NotificationsViewModel>();
        });

        public MvxAsyncCommand ChangeThemeCommand => new MvxAsyncCommand(async () =>
        {
            var brand = BrandService.GetCurrentBrand();
            // The chosen text is compared with the "Cancel" label; any other choice is passed to
            // TrySetTheme.
            var option = await UserDialogs.ActionSheetAsync("Select theme", "Cancel", null, null, brand.ThemeIds.ToArray());
            if (option != "Cancel")
                BrandService.TrySetTheme(option);
        });
        public MvxAsyncCommand ChangeBrandCommand => new MvxAsyncCommand(async () =>
        {
            var brands = BrandService.GetBrands(true);
            var resetDefault = "Reset to vismaeshare";
            // The destructive button restores the default brand; any other non-cancel choice is a
            // brand id to switch to.
            var option = await UserDialogs.ActionSheetAsync("Select brand", "Cancel", resetDefault, null, brands.Select(b => b.BrandId).ToArray());
            if (option != "Cancel")
            {
                if (option == resetDefault)
                    BrandService.SwitchToDefaultBrand();
                else
                    BrandService.SwitchToBrand(option);
                // Raising MenuItems makes the view read a newly built list after the brand change.
                await RaisePropertyChanged(() => MenuItems);
            }
        });


        /// <summary>
        /// For example, version "1.4.2" with build "57" gives "1.4.2 (57)".
        /// </summary>
        public string Version => VersionTracking.CurrentVersion + " (" + VersionTracking.CurrentBuild + ")";
        public List<object> MenuItems => new List<object>()
        {
            LabelItem.CreateHeader(Label_Account),
            LabelItem.CreateMenu(Label_Details, AccountCommand),
            LabelItem.CreateHeader(Label_Settings),
            LabelItem.CreateMenu(Label_Notificiations, NotificationsCommand),
            LabelItem.CreateHeader(Label_About),
            PropertyItem.CreateProperty(Label_Version, Version)
        };

        /// <summary>
        /// Only Menu-type labels act; headers and the version property do nothing when clicked.
        /// </summary>
        public MvxAsyncCommand<object> MenuItemClickCommand => new MvxAsyncCommand<object>(async (item) => {
            if (item is LabelItem)
            {
                var labelItem = item as LabelItem;
                if (labelItem.Type == LabelItem.LabelType.Menu)
                {
                    await labelItem.Command?.ExecuteAsync();
                }
            }
        });
    }
}
