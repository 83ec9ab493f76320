/*
 * Contract for members shared by view models: a loading flag, title texts, a reload command and
 * the reload task behind it.
 */
using MvvmCross.Core.ViewModels;
using System.Threading.Tasks;

namespace FenleFen.Core.ViewModels
{
	public interface IBaseViewModel : IMvxViewModel
	{
		bool IsLoading { get; }
		MvxAsyncCommand ReloadCommand { get; }
		Task ReloadData();
		string Title { get; }
		string ErrorTitle { get; }
		string AppNameTitle { get; }
	}
}
