/*
 * Portrait-locked activity for SelectUploadFolderViewModel that gives the base activity its
 * folder-selection layout and a toolbar back button; Register pins the Java class name Android
 * uses.
 */
using Android.App;
using Android.Content.PM;
using Android.Runtime;

using FenleFen.Core.ViewModels.Main.Files;

namespace FenleFen.Droid.Views.Main.Files
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    [Register("fenlefen.droid.views.main.files.SelectUploadFolderView")]
    public class SelectUploadFolderView : BaseActivity<SelectUploadFolderViewModel>
    {
        protected override int ActivityLayoutId => Resource.Layout.activity_select_upload_folder;
        protected override bool ShowBackButtonInToolbar => true;
    }
}
