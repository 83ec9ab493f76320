/*
 * Gives each fragment of the app the same setup. It bind-inflates the layout chosen by FragmentId.
 * When that layout has a toolbar and the host is MainActivity, it makes the toolbar the action
 * bar, attaches a drawer toggle to the activity's drawer, and sets the title from the view model.
 * The toggle is kept in step through OnActivityCreated and configuration changes, and opening the
 * drawer hides the keyboard.
 */
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Views;
using FenleFen.Core.ViewModels;
using FenleFen.Droid.Activities;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Support.V7.AppCompat;
using System;

namespace FenleFen.Droid.Fragments {
    public abstract class BaseFragment<TViewModel> : MvxFragment<TViewModel> where TViewModel : class, IMvxViewModel {
        private Android.Support.V7.Widget.Toolbar _toolbar;
        private MvxActionBarDrawerToggle _drawerToggle;

        protected abstract int FragmentId {
            get;
        }

        /// <summary>
        /// TViewModel must implement IBaseViewModel, or this cast throws. Subclasses can override
        /// to give a fixed title.
        /// </summary>
        protected virtual string Title {
            get {
                return ((IBaseViewModel)ViewModel).Title;
            }
        }

        protected BaseFragment()
            : base() {
            // RetainInstance keeps the fragment object, and with it the view model, across
            // configuration changes such as rotation.
            RetainInstance = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflating through the binding context attaches the layout's MvvmCross bindings to
            // this ViewModel.
            var view = this.BindingInflate(FragmentId, null);

            _toolbar = view.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);

            // Layouts without a toolbar, or fragments hosted by AuthActivity, keep the host's
            // action bar and get no drawer toggle.
            if (_toolbar != null && Activity is MainActivity) {
                var mainActivity = (MainActivity)Activity;

                mainActivity.SetSupportActionBar(_toolbar);
                mainActivity.SupportActionBar.SetDisplayHomeAsUpEnabled(true);

                _drawerToggle = new MvxActionBarDrawerToggle(Activity, mainActivity.DrawerLayout, _toolbar, Resource.String.menu_open, Resource.String.menu_close);
                _drawerToggle.DrawerOpened += _drawerToggle_DrawerOpened;
                mainActivity.DrawerLayout.SetDrawerListener(_drawerToggle);

                if (!string.IsNullOrEmpty(Title))
                    mainActivity.SupportActionBar.Title = Title;
            }

            return view;
        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) {
            base.OnConfigurationChanged(newConfig);
            if (_drawerToggle != null)
                _drawerToggle.OnConfigurationChanged(newConfig);
        }

        public override void OnActivityCreated(Bundle savedInstanceState) {
            base.OnActivityCreated(savedInstanceState);
            if (_drawerToggle != null)
                _drawerToggle.SyncState();
        }

        private void _drawerToggle_DrawerOpened(object sender, ActionBarDrawerEventArgs e) {
            ((MainActivity)Activity).HideSoftKeyboard();
        }
    }
}
