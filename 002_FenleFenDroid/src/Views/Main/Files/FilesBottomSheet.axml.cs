/*
 * Shows the files view model as a bound bottom sheet dialog. On Android API 27 and later, the
 * dialog window gets a layered background. The first layer has no colour set, and the second is a
 * white rectangle whose top is inset by ScaleHelper.Instance.HeightInPx, so only the part of the
 * window below that offset is painted white.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using FenleFen.Core.ViewModels.Main.Files;
using FenleFen.Droid.Helpers;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.Design;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace FenleFen.Droid.Views.Main.Files
{
    [MvxDialogFragmentPresentation]
    public class FilesBottomSheet : MvxBottomSheetDialogFragment<FilesBottomSheetViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The returned view is the bound FilesBottomSheet layout, inflated without a parent,
            // so its bindings attach to the view model.
            return this.BindingInflate(Resource.Layout.FilesBottomSheet, null);
        }

        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var dialog = base.OnCreateDialog(savedInstanceState);

            // On older versions the base dialog keeps its window background unchanged.
            if ((int)Build.VERSION.SdkInt >= 27)
            {
                SetWhiteNavigationBar(dialog);
            }

            return dialog;
        }

        private void SetWhiteNavigationBar(Android.App.Dialog dialog)
        {

            if ((int)Build.VERSION.SdkInt >= 23)
            {
                var window = dialog.Window;
                if (window != null)
                {
                    var dimDrawable = new GradientDrawable();

                    var navigationBarDrawable = new GradientDrawable();
                    navigationBarDrawable.SetShape(ShapeType.Rectangle);
                    navigationBarDrawable.SetColor((Color.White));

                    var layers = new Drawable[] { dimDrawable, navigationBarDrawable };

                    var windowBackground = new LayerDrawable(layers);
                    // Layer 1 is the white drawable, while the first layer stays full size.
                    windowBackground.SetLayerInsetTop(1, ScaleHelper.Instance.HeightInPx);

                    window.SetBackgroundDrawable(windowBackground);
                }
            }
        }
    }
}
