/*
 * Shows the PIN login form inside AuthActivity and lets the keyboard's Go key submit it. When the
 * PIN field reports ImeAction.Go, the keyboard is hidden and LoginPincodeCommand runs if it can
 * execute.
 */
using Android.Support.V4.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using FenleFen.Core.ViewModels;
using FenleFen.Droid.Activities;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;

namespace FenleFen.Droid.Fragments
{
    [MvxFragmentPresentation(typeof(AuthViewModel), Resource.Id.content_frame)]
    [Android.Runtime.Register("fenlefen.droid.fragments.PinCodeLoginFragment")]
    public class PinCodeLoginFragment : BaseFragment<PinCodeLoginViewModel>
    {
        protected override int FragmentId => Resource.Layout.fragment_pincode_login;

        public override void OnViewCreated(View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            var textBox = view.FindViewById<EditText>(Resource.Id.txtPin);
            // The handler is attached to the PIN box of each newly created view.
            textBox.EditorAction += (sender, e) =>
            {
                // Other editor actions are ignored, so only Go submits the PIN.
                if (e.ActionId == Android.Views.InputMethods.ImeAction.Go)
                {
                    (Activity as AuthActivity).HideSoftKeyboard();

                    if (ViewModel.LoginPincodeCommand.CanExecute())
                        ViewModel.LoginPincodeCommand.Execute();
                }
            };
        }
    }
}
