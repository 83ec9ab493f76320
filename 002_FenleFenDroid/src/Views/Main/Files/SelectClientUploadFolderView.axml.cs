/*
 * Portrait activity with a back button in the toolbar that shows the layout for choosing a client
 * upload folder, bound to its view model.
 */
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using FenleFen.Core.ViewModels.Main.Files;

namespace FenleFen.Droid.Views.Main.Files
{
    /// <summary>
    /// Register fixes the activity's Java class name instead of leaving it generated.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    [Register("fenlefen.droid.views.main.files.SelectClientUploadFolderView")]
    public class SelectClientUploadFolderView : BaseActivity<SelectClientUploadFolderViewModel>
    {
        protected override int ActivityLayoutId => Resource.Layout.SelectClientUploadFolderView;

        protected override bool ShowBackButtonInToolbar => true;
    }
}
