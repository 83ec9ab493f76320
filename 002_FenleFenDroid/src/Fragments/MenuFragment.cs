/*
 * Fills the navigation drawer and turns item taps into navigation. On creation it takes item
 * titles from the view model and checks Dashboard. A tap moves the check mark, closes the drawer,
 * waits 250 ms, then shows the matching view model or runs logout. The dossier, approval and news
 * items are shown or hidden from the view model's MenuItems collection, whose changes are followed
 * from OnViewModelSet until OnDetach.
 */
using System;
using System.Linq;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Views;
using FenleFen.Core.Helpers;
using FenleFen.Core.ViewModels;
using FenleFen.Droid.Activities;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;

namespace FenleFen.Droid.Fragments
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.left_drawer)]
    [Register("fenlefen.droid.fragments.MenuFragment")]
    public class MenuFragment : BaseFragment<MenuViewModel>, NavigationView.IOnNavigationItemSelectedListener
    {

        private NavigationView navigationView;
        /// <summary>
        /// This is the item checked by the last tap. It is null until the first tap, so this code
        /// never unchecks the initial Dashboard check.
        /// </summary>
        private IMenuItem previousMenuItem;

        protected override int FragmentId => Resource.Layout.fragment_menu;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            navigationView = view.FindViewById<NavigationView>(Resource.Id.nav_view);
            navigationView.SetNavigationItemSelectedListener(this);

            // Titles come from view model strings instead of the menu resource, and Dashboard
            // starts as the checked page.
            navigationView.Menu.FindItem(Resource.Id.menu_dashboard).SetChecked(true);
            navigationView.Menu.FindItem(Resource.Id.menu_dashboard).SetTitle(ViewModel.Dashboard);
            navigationView.Menu.FindItem(Resource.Id.menu_news).SetTitle(ViewModel.News);
            navigationView.Menu.FindItem(Resource.Id.menu_dossier).SetTitle(ViewModel.Dossier);
            navigationView.Menu.FindItem(Resource.Id.menu_aproval).SetTitle(ViewModel.Approve);
            navigationView.Menu.FindItem(Resource.Id.menu_contact).SetTitle(ViewModel.Contact);
            navigationView.Menu.FindItem(Resource.Id.menu_signout).SetTitle(ViewModel.Signout);

            return view;
        }

        public bool OnNavigationItemSelected(IMenuItem item)
        {
            previousMenuItem?.SetChecked(false);
            item.SetCheckable(true);
            item.SetChecked(true);
            previousMenuItem = item;

            // Navigate is not awaited, so this method returns before navigation happens.
            Navigate(item.ItemId);

            // Returning true marks the selection as handled.
            return true;
        }

        public override void OnViewModelSet()
        {
            base.OnViewModelSet();
            ViewModel.MenuItems.CollectionChanged += handleMenuChanged;
        }

        public override void OnDetach()
        {
            ViewModel.MenuItems.CollectionChanged -= handleMenuChanged;
            base.OnDetach();
        }

        private void handleMenuChanged(object sender, EventArgs e)
        {
            // Every change to MenuItems re-evaluates all three items, so add, remove and reset are
            // handled alike. Dashboard, Contact and Sign out are never changed here.
            var menu = navigationView.Menu;
            var visibleMenuItems = ViewModel.MenuItems;

            menu.FindItem(Resource.Id.menu_dossier)
                .SetVisible(visibleMenuItems.Contains(Core.MenuItem.menu_dossier));
            menu.FindItem(Resource.Id.menu_aproval)
                .SetVisible(visibleMenuItems.Contains(Core.MenuItem.menu_approve));
            menu.FindItem(Resource.Id.menu_news)
                .SetVisible(visibleMenuItems.Contains(Core.MenuItem.menu_news));
        }

        async System.Threading.Tasks.Task Navigate(int itemId)
        {
            (Activity as MainActivity).DrawerLayout.CloseDrawers();

            // Navigation starts 250 ms after the drawer is told to close.
            await System.Threading.Tasks.Task.Delay(TimeSpan.FromMilliseconds(250));

            switch (itemId)
            {
                case Resource.Id.menu_dashboard:
                    ViewModel.ShowViewModelCore<DashboardViewModel>();
                    break;
                case Resource.Id.menu_news:
                    ViewModel.ShowViewModelCore<NewsViewModel>();
                    break;
                case Resource.Id.menu_dossier:
                    ViewModel.ShowViewModelCore<DossierViewModel>();
                    break;
                case Resource.Id.menu_aproval:
                    ViewModel.ShowViewModelCore<ApprovalViewModel>();
                    break;
                // LogoutCommand runs only if it can execute. An id not listed here does nothing.
                case Resource.Id.menu_signout:
                    if (ViewModel.LogoutCommand.CanExecute())
                        ViewModel.LogoutCommand.Execute();
                    break;
                case Resource.Id.menu_contact:
                    ViewModel.ShowViewModelCore<ContactViewModel>();
                    break;
            }


        }
    }
}
