/*
 * Portrait-locked activity for FileDetailViewModel that gives the base activity its layout and a
 * toolbar back button; Register fixes the Java-side class name.
 */
using Android.App;
using Android.Content.PM;
using Android.Runtime;

using FenleFen.Core.ViewModels.Main.Files;

namespace FenleFen.Droid.Views.Main.Files
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    [Register("fenlefen.droid.views.main.files.FileDetailView")]
    public class FileDetailView : BaseActivity<FileDetailViewModel>
    {
        protected override int ActivityLayoutId => Resource.Layout.activity_file_detail;
        protected override bool ShowBackButtonInToolbar => true;
    }
}
