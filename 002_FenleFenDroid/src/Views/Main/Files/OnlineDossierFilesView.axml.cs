/*
 * Portrait activity with a back button in the toolbar that shows the online dossier files layout
 * for its view model.
 */
using Android.App;
using Android.Content.PM;
using FenleFen.Core.ViewModels.Main.Files;

namespace FenleFen.Droid.Views.Main.Files
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class OnlineDossierFilesView : BaseActivity<OnlineDossierFilesViewModel>
    {
        protected override int ActivityLayoutId => Resource.Layout.OnlineDossierFilesView;

        protected override bool ShowBackButtonInToolbar => true;
    }
}
