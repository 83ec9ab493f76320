/*
 * Shows the username and password form inside AuthActivity and lets the keyboard's Go key submit
 * it. When the password field reports ImeAction.Go, the keyboard is hidden and LoginCommand runs
 * if it can execute.
 */
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using FenleFen.Core.ViewModels;
using FenleFen.Droid.Activities;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;

namespace FenleFen.Droid.Fragments
{
    [MvxFragmentPresentation(typeof(AuthViewModel), Resource.Id.content_frame)]
    [Register("fenlefen.droid.fragments.LoginFragment")]
    public class LoginFragment : BaseFragment<LoginViewModel>
    {
        protected override int FragmentId => Resource.Layout.fragment_login;

        public override void OnViewCreated(View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            Android.Util.Log.Info("myapp", "login fragment");
            var textBox = view.FindViewById<EditText>(Resource.Id.txtPassword);
            // The handler is attached to the text box of each newly created view.
            textBox.EditorAction += (sender, e) =>
              {
                  // Other editor actions are ignored here, so only Go submits the form.
                  if (e.ActionId == Android.Views.InputMethods.ImeAction.Go)
                  {
                      (Activity as AuthActivity).HideSoftKeyboard();

                      if (ViewModel.LoginCommand.CanExecute())
                          ViewModel.LoginCommand.Execute();
                  }
              };
        }
    }
}
