/*
 * Lists the upload folders of one company and returns the one the user taps. Prepare stores the
 * company Id and legal entity name, Initialize refreshes right away, and each service folder
 * becomes an UploadFolder tagged with that company. UploadFolder serves both as a selectable row
 * and as a value that compares by company and folder Id.
 */
using System.Linq;
using System.Threading.Tasks;
using FenleFen.Core.Models;
using FenleFen.Core.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace FenleFen.Core.ViewModels.Main.Files
{

    public class SelectUploadFolderViewModelContext
    {
        public int CompanyId { get; set; }
        public string LegalEntityName { get; set; }
    }

    public class SelectUploadFolderViewModel : BaseRefreshableViewModel<SelectUploadFolderViewModelContext, UploadFolder>
    {
        public MvxObservableCollection<UploadFolder> UploadFolders { get; } = new MvxObservableCollection<UploadFolder>();

        public override string AnalyticsName => "File Select Upload Folder (Subdir)";
        protected override string GetTitle => "Uploadmappen";

        private SelectUploadFolderViewModelContext _context;

        public override void Prepare(SelectUploadFolderViewModelContext context)
        {
            _context = context;
        }

        public override Task Initialize()
        {
            // Loads on open through RefreshCommand, which needs Prepare to have set _context
            // first.
            return RefreshCommand.ExecuteAsync();
        }

        public override async Task RefreshCommandImplementation()
        {
            var folders = await FenleFenService.GetUploadableFolders(_context.CompanyId, true);
            // On failure the existing list is left untouched.
            if (!folders.Success) return;

            UploadFolders.Clear();
            var uploadFolders = folders.Data.Select(fc => new UploadFolder
            {
                Id = fc.FolderId,
                CompanyId = _context.CompanyId,
                Name = fc.Name,
                LegalEntity = _context.LegalEntityName,
                ParentPath = fc.ParentFolders == null ? null : string.Join("/", fc.ParentFolders)
            });

            UploadFolders.AddRange(uploadFolders);
        }

        public MvxAsyncCommand<UploadFolder> UploadFolderClickedCommand =>
            new MvxAsyncCommand<UploadFolder>(async (UploadFolder uploadFolder) =>
        {
            // The result is set before closing so the awaiting caller, such as
            // SelectClientUploadFolderViewModel, receives the folder.
            CloseCompletionSource.SetResult(uploadFolder);
            await NavigationService.Close(this);
        });
    }

    public class UploadFolder : MvxViewModel
    {
        public string Id { get; set; }
        public int CompanyId { get; set; }
        public string Name { get; set; }
        public string LegalEntity { get; set; }
        public string ParentPath { get; set; }

        private bool _isSelected;
        /// <summary>
        /// Left out of JSON, so serialized folders carry no selection state.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool IsSelected
        {
            get
                => _isSelected;
            set =>
                SetProperty(ref _isSelected, value);
        }

        /// <summary>
        /// Two UploadFolders are equal when CompanyId and Id match, whatever their name, path or
        /// selection. Any other object falls back to base equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as UploadFolder;
            if (other == null)
                return base.Equals(obj);

            return other.CompanyId == CompanyId && other.Id == Id;
        }

        public override int GetHashCode()
        {
            // The hash is built from the same two fields as Equals, so equal folders hash alike in
            // sets and dictionaries.
            return (CompanyId, Id).GetHashCode();
        }
    }
}
