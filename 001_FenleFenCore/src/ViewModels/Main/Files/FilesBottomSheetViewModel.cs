/*
 * Bottom-sheet model for one file that shows its name and icon and opens FileDetailViewModel with
 * the same context it was prepared with.
 */
using MvvmCross.Commands;

namespace FenleFen.Core.ViewModels.Main.Files
{
	public class FilesBottomSheetViewModel : BaseViewModel<FileDetailContext>
    {
        private FileDetailContext _context;

        public override string AnalyticsName => null;

        public override void Prepare(FileDetailContext context)
        {
            _context = context;
        }

        public string Filename => _context?.Item?.Name;
        /// <summary>
        /// Before Prepare, or when there is no Item, this falls back to the enum's default value
        /// instead of failing.
        /// </summary>
        public FileOrDirectoryIconType IconType => _context?.Item?.IconType ?? default(FileOrDirectoryIconType);

        public MvxAsyncCommand NavigateToFileDetailCommand =>
            new MvxAsyncCommand(() =>
                NavigationService.Navigate<FileDetailViewModel, FileDetailContext>(_context));
	}
}
