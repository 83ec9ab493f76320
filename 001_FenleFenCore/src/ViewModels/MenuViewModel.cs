/*
 * Side menu of navigation entries, trimmed to the modules the current BasicInfo grants. The
 * constructor builds a fixed default list of six items, each with its own command, and subscribes
 * to BasicInfoChangedMessage. Both Init and each incoming message set Info, and its setter
 * rebuilds the visible collection. Selecting an item resets root navigation and then runs that
 * item's command. Signing out, from the menu item or from LogoutCommand, logs out and then shows
 * the PIN login screen with a sign-out hint.
 */
using FenleFen.Core.Api.Services;
using FenleFen.Core.Helpers;
using FenleFen.Core.Messages;
using FenleFen.Core.Models;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Fusillade;

namespace FenleFen.Core.ViewModels
{
    public class MenuViewModel : BaseViewModel
    {
        private MvxSubscriptionToken clientChangedSubscriptionToken;
        IClientService clientService;

        public string Dashboard => this.LocalisedText("dashboard");
        public string News => this.LocalisedText("news");
        public string Dossier => this.LocalisedText("dossier");
        public string Approve => this.LocalisedText("approve");
        public string Contact => this.LocalisedText("contact");
        public string Signout => this.LocalisedText("signout");

        public MenuViewModel(IClientService clientService, IMvxMessenger messenger)
        {
            this.clientService = clientService;

            // Titles are read once here, so they keep the texts resolved at construction. The
            // dashboard, contact and signout items are never filtered out. The other three use
            // MenuItem ids that UpdateMenuItems checks against the granted module ids.
            this.defaultMenuCollection =
                new List<MenuItem>
                {
                    new MenuItem { Id = "dashboard", Title = Dashboard, Command = new MvxCommand(() => ShowViewModel<DashboardViewModel>()) },
                    new MenuItem { Id = MenuItem.menu_news, Title = News, Command= new MvxCommand(()=> ShowViewModel<NewsViewModel>()) },
                    new MenuItem { Id = MenuItem.menu_dossier, Title = Dossier, Command = new MvxCommand(()=> ShowViewModel<DossierViewModel>()) },
                    new MenuItem { Id = MenuItem.menu_approve, Title = Approve, Command = new MvxCommand(() => ShowViewModel<ApprovalViewModel>()) },
                    new MenuItem { Id = "contact", Title = Contact, Command = new MvxCommand(()=> ShowViewModel<ContactViewModel>()) },
					// logout
					new MenuItem { Id = "signout", Title = Signout, Command = new MvxCommand(async () =>
							{
							    // Logout is awaited before navigation, so the login screen appears
							    // only after logout has finished.
							    await Mvx.Resolve<IAuthenticationService>().Logout();
							
							    ShowViewModel<PinCodeLoginViewModel>();

								ChangePresentation(new SignOutPresentationHint());
							}) }
                };

            // Unlike DashboardViewModel, this subscribes without main-thread dispatch. The token
            // is kept in a field so the subscription stays alive.
            clientChangedSubscriptionToken = messenger
                                             .Subscribe<BasicInfoChangedMessage>(basicInfoChanged);
        }

        public Action CloseMenuUIAction { get; set; }

        public Action RemoveMenuUIAction { get; set; }

        public OptimizedObservableCollection<MenuItem> MenuItemCollection { get; set; } = new OptimizedObservableCollection<MenuItem>();

        /// <summary>
        /// Starts from a copy of the full default list, then removes news, dossier and approve
        /// wherever their id is missing from the granted module ids. With no Info or no
        /// ModuleAccess, all six items stay. Example: modules [news] leave dashboard, news, contact
        /// and signout.
        /// </summary>
        private void UpdateMenuItems()
        {
            var values = new MenuItem[defaultMenuCollection.Count];
            defaultMenuCollection.CopyTo(values);
            MenuItemCollection.Clear();
            MenuItemCollection.AddRange(values);

            var m = Info?.ModuleAccess?.Select(module => module.ModuleId);

			if (m == null) {
	            return;
            }

            if (!m.Contains(MenuItem.menu_dossier))
            {
                MenuItemCollection.Remove(MenuItemCollection.FirstOrDefault(i => i.Id == MenuItem.menu_dossier));
            }

            if (!m.Contains(MenuItem.menu_news))
            {
                MenuItemCollection.Remove(MenuItemCollection.FirstOrDefault(i => i.Id == MenuItem.menu_news));
            }

            if (!m.Contains(MenuItem.menu_approve))
            {
                MenuItemCollection.Remove(MenuItemCollection.FirstOrDefault(i => i.Id == MenuItem.menu_approve));
            }
        }

        private List<MenuItem> defaultMenuCollection;
        /// <summary>
        /// Holds the raw module ids of the current Info, kept separately from the filtered item
        /// list.
        /// </summary>
        public OptimizedObservableCollection<string> MenuItems = new OptimizedObservableCollection<string>();

        private BasicInfo info;
        public BasicInfo Info
        {
            get { return info; }
            set
            {
                SetProperty(ref info, value);
                // A null value, or one without ModuleAccess, empties MenuItems.
                MenuItems.ReplaceWith(value?.ModuleAccess?.Select(m => m.ModuleId) ?? Enumerable.Empty<string>());
                UpdateMenuItems();
            }
        }

        IMvxCommand menuItemSelectedCommand;
        public IMvxCommand MenuItemSelectedCommand
        {
            get
            {
                // Root navigation is reset before the item's command runs. An item whose command
                // cannot execute still triggers the reset.
                return menuItemSelectedCommand ??
                (menuItemSelectedCommand = new MvxCommand<MenuItem>(m =>
                {
                    ChangePresentation(new ResetRootNavigationPresentationHint());

                    if (m.Command != null
                    && m.Command.CanExecute())
                    {
                        m.Command.Execute();
                    }
                }));
            }
        }

        public async Task Init()
        {
			Info = await clientService.GetBasicInfoAsync(Priority.UserInitiated);
        }

        private void basicInfoChanged(BasicInfoChangedMessage message)
        {
            Info = message.BasicInfo;
        }

        public void ShowViewModelCore<TViewModel>() where TViewModel : class, IMvxViewModel
        {
            // As for the menu item command: the target opens on a fresh stack.
            ChangePresentation(new ResetRootNavigationPresentationHint());
            Mvx.Resolve<MvvmCross.Core.Navigation.IMvxNavigationService>().Navigate<TViewModel>();
        }

        MvxAsyncCommand logoutCommand;
        public MvxAsyncCommand LogoutCommand =>
            logoutCommand ?? (logoutCommand = new MvxAsyncCommand(doLogout));

        /// <summary>
        /// Unlike the signout menu item, this goes through ShowViewModelCore, which resets root
        /// navigation before the login screen opens. The sign-out hint is sent after that.
        /// </summary>
        async Task doLogout()
        {
            await 
                Mvx.Resolve<IAuthenticationService>().Logout();

            ShowViewModelCore<PinCodeLoginViewModel>();

            ChangePresentation(new SignOutPresentationHint());
        }
    }
}
