/*
 * Portrait activity for renaming a file before upload. It opens with the keyboard up and the name
 * selected, and it hides the keyboard when the user goes back.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using FenleFen.Core.ViewModels.Main.Files;
using Google.Android.Material.TextField;

namespace FenleFen.Droid.Views.Main.Files
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    [Register("fenlefen.droid.views.main.files.EditUploadFileView")]
    public class EditUploadFileView : BaseActivity<EditUploadFileViewModel>
    {
        private TextInputEditText _txtFileName;

        protected override int ActivityLayoutId => Resource.Layout.EditUploadFileView;

        protected override bool ShowBackButtonInToolbar => true;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            _txtFileName = FindViewById<TextInputEditText>(Resource.Id.edit_uploadfile_txtFileName);
            ShowKeyboard(_txtFileName);
            // Selects the first FileNameWithoutExt.Length characters; for a name "scan" that is 0
            // to 4, so typing replaces it.
            _txtFileName.SetSelection(0, ViewModel.FileNameWithoutExt.Length);
        }

        public override void OnBackPressed()
        {
            // The keyboard is hidden before the base back handling runs.
            HideKeyboard(_txtFileName);

            base.OnBackPressed();
        }
    }
}
