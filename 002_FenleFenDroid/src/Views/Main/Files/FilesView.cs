/*
 * Portrait-locked activity for FilesViewModel that gives the base activity its files layout and
 * requests a toolbar back button.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

using FenleFen.Core.ViewModels.Main;

namespace FenleFen.Droid.Views.Main.Files
{
	[Activity(ScreenOrientation = ScreenOrientation.Portrait)]
	public class FilesView : BaseActivity<FilesViewModel>
	{
		protected override int ActivityLayoutId => Resource.Layout.activity_files;
		protected override bool ShowBackButtonInToolbar => true;
	}
}
