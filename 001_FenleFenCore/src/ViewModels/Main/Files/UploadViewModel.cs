/*
 * Lets the user take incoming files, optionally turn images into PDFs, choose a target folder and
 * upload, closing with true on success. Prepare adds the files, giving each a rename action, and
 * when recent folders are not shown it preselects the context's folder as the only option.
 * ViewLoadComplete may require a login first and then loads recent folders. UploadCommand takes
 * the selected folder, runs ConvertImagesToPdf and uploads the resulting files in order, stopping
 * at the first failure.
 */
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using FenleFen.Core.Services;
using FenleFen.Core.Models.Database;
using FenleFen.Core.ViewModels.Login;
using FenleFen.Core.Views;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using static FenleFen.Core.Helpers.Utils;
using FenleFen.Core.Models.InterfaceActions;

namespace FenleFen.Core.ViewModels.Main.Files {
    public class UploadViewModel : BaseViewModel<UploadViewModelContext, bool> {

        #region Properties

        private IPdfService _pdfService;
        /// <summary>
        /// Resolved from the MvvmCross IoC container on first read and then cached in the field.
        /// LocalCacheService below works the same way.
        /// </summary>
        public IPdfService PdfService => _pdfService ?? (_pdfService =
            MvvmCross.Mvx.IoCProvider.Resolve<IPdfService>());

        private LocalCacheService _localCacheService;
        public LocalCacheService LocalCacheService => _localCacheService ?? (_localCacheService =
            MvvmCross.Mvx.IoCProvider.Resolve<LocalCacheService>());

        public MvxObservableCollection<UploadFile> FilesToUpload { get; } = new MvxObservableCollection<UploadFile>();
        public MvxObservableCollection<UploadFolder> RecentFolders { get; } = new MvxObservableCollection<UploadFolder>();

        #endregion

        #region AnalyticsReference

        public override string AnalyticsName => "File Upload";

        #endregion

        #region Init

        private UploadViewModelContext _context;

        /// <summary>
        /// Runs before Initialize. When ShowRecentFolders is false, the given folder is marked
        /// selected and becomes the only entry of RecentFolders, so UploadCommand finds it without
        /// any folder list being loaded.
        /// </summary>
        public override void Prepare(UploadViewModelContext context) {
            _context = context;
            AddFilesToUpload(context.Files);
            if (!context.ShowRecentFolders) {
                context.UploadFolder.IsSelected = true;
                RecentFolders.Add(context.UploadFolder);
            }
        }

        public override async Task Initialize() {
            // Clears expired entries from the local cache each time the screen initializes.
            LocalCacheService.EmptyExpired();
            MergedPdfFileName = Default_MergedPdfFileName;
            await base.Initialize();
        }

        /// <summary>
        /// When the screen was opened from outside the app, a login in AuthMode runs first.
        /// Anything other than a successful result closes the screen and skips loading folders.
        /// </summary>
        public async Task ViewLoadComplete(bool startedFromExternal) {
            if (startedFromExternal) {
                var loginResult = await NavigationService.Navigate<LoginViewModel, LoginViewModelContext, Result>(new LoginViewModelContext { AuthMode = true });
                if (loginResult?.Success != true) {
                    await CloseCommand.ExecuteAsync();
                    return;
                }
            }

            if (_context.ShowRecentFolders) {
                try {
                    LoadingRecentFolders = true;
                    var folders = await FenleFenService.GetValidRecentUploadFolders();
                    if (folders.Success && folders.Data != null) {
                        // The returned list is reversed in place and then added after any folders
                        // already present.
                        folders.Data.Reverse();
                        RecentFolders.AddRange(folders.Data);
                    }
                } finally {
                    LoadingRecentFolders = false;
                }
            }
        }

        #endregion

        #region Add files

        public void AddFilesToUpload(IEnumerable<UploadFile> files) {
            FilesToUpload.AddRange(SetAltCommands(files));
        }

        /// <summary>
        /// Select is lazy, so AltFunc is set only when AddFilesToUpload's AddRange enumerates the
        /// sequence.
        /// </summary>
        public IEnumerable<UploadFile> SetAltCommands(IEnumerable<UploadFile> newFiles) =>
            newFiles.Select(SetAltCommand);

        private UploadFile SetAltCommand(UploadFile file) {
            // A file that already has an AltFunc keeps it; only files without one get the rename
            // action.
            if (file.AltFunc == null) {
                file.AltFunc = RenameFile;
            }
            return file;
        }

        private async Task RenameFile(UploadFile file) {
            var result = await NavigationService.Navigate<EditUploadFileViewModel, EditUploadFileViewModelContext, EditUploadFileViewModelResult>(
                new EditUploadFileViewModelContext { FileName = file.Filename });
            // A cancelled edit (null result) or one that reports no change leaves the file name as
            // it was.
            if (result != null && result.Changed) {
                file.Filename = result.FileName;
            }
        }

        #endregion

        #region Localization

        protected override string GetTitle => "Upload naar dossier";

        public string Label_Files => "Bestanden";
        public string Label_UploadFolder => "Uploadmap";
        public string Label_CheckingUploadFolders => "Uploadmappen controleren...";
        public string Label_SelectFolder => "Selecteer map";
        public string Label_SelectUploadFolder => "Selecteer uploadmap";

        public string Label_Upload => "Uploaden";

        public string Label_ImageOptions => "Afbeeldingsopties";

        public string Label_ConvertPdf => "Maak PDF document";
        public string Label_CombinePdf => "Alle pagina's samenvoegen";

        public string Label_MenuFileSettings => "Bestandsinstellingen";
        public string Label_MenuRemove => "Verwijderen";

        public string Label_MergedPdfFileName => "Bestandsnaam";
        public string Default_MergedPdfFileName => "PDF Document.pdf";

        #endregion

        #region Properties for binding

        /// <summary>
        /// True only when exactly one file is an image; zero images, or two or more, give false.
        /// </summary>
        public bool ShowThumbnail => FilesToUpload.Where(IsImage).Count() == 1;

        /// <summary>
        /// Single cannot fail here, because ShowThumbnail has already confirmed there is exactly
        /// one image.
        /// </summary>
        public string ThumbnailPath => ShowThumbnail ? FilesToUpload.Single(IsImage).Path : null;

        public bool CanSelectUploadFolder => _context?.UploadFolder == null && !LoadingRecentFolders;

        public bool HasImages => FilesToUpload.Any(IsImage);

        /// <summary>
        /// Counts every file in the list, images or not. For example, one image plus one .docx
        /// gives true.
        /// </summary>
        public bool HasMultipleImages => FilesToUpload.Count() > 1;

        public bool ConvertPdfAndHasMultipleImages => ConvertPdf && HasMultipleImages;

        /// <summary>
        /// Checks the lowercased file name's ending, so 'Scan.JPG' and 'logo.png' count as images
        /// and 'photo.gif' does not. A null file gives false.
        /// </summary>
        private bool IsImage(UploadFile f) => f?.Filename.ToLower().EndsWith(".jpg") == true ||
            f?.Filename.ToLower().EndsWith(".jpeg") == true ||
            f?.Filename.ToLower().EndsWith(".png") == true;

        private bool _invalidContent;
        public bool InvalidContent {
            get => _invalidContent;
            set {
                SetProperty(ref _invalidContent, value);
                // Each assignment of true starts the alert command, even when the value was
                // already true.
                if (value) {
                    NotifyInvalidContentCommand.Execute();
                }
            }
        }
        public MvxAsyncCommand NotifyInvalidContentCommand => new MvxAsyncCommand(async () => {
            await UserDialogs.AlertAsync("Het uploaden van dit type content is niet ondersteund.");
        });

        private bool _loadingRecentFolders;
        public bool LoadingRecentFolders {
            get => _loadingRecentFolders;
            set {
                SetProperty(ref _loadingRecentFolders, value);
                // CanSelectUploadFolder depends on this flag, so its change is announced as well.
                RaisePropertyChanged(() => CanSelectUploadFolder);
            }
        }

        private bool _combinePdf;
        public bool CombinePdf {
            get => _combinePdf;
            set => SetProperty(ref _combinePdf, value);
        }

        private bool _convertPdf;
        public bool ConvertPdf {
            get => _convertPdf;
            set {
                SetProperty(ref _convertPdf, value);
                RaisePropertyChanged(() => ConvertPdfAndHasMultipleImages);
            }
        }

        private string _mergedPdfFileName;
        public string MergedPdfFileName {
            get => _mergedPdfFileName;
            set {
                // A null or empty name falls back to the default, so clearing the field restores
                // 'PDF Document.pdf' instead of leaving no name.
                if (string.IsNullOrEmpty(value))
                    value = Default_MergedPdfFileName;
                SetProperty(ref _mergedPdfFileName, value);
            }
        }

        public string MergedPdfFileNameWithoutExt {
            // Example: 'PDF Document.pdf' gives 'PDF Document', and a null backing field gives an
            // empty string.
            get => _mergedPdfFileName == null ? string.Empty : Path.GetFileNameWithoutExtension(_mergedPdfFileName);
        }

        public MvxAsyncCommand UploadCommand => new MvxAsyncCommand(async () => {
            // Takes the first folder marked selected; with none, the user is asked to pick one and
            // nothing is uploaded.
            var folder = RecentFolders.FirstOrDefault(rf => rf.IsSelected);
            if (folder == null) {
                await UserDialogs.AlertAsync("Selecteer een map om dit bestand naar te uploaden.");
                return;
            }
            var imagesResult = await ConvertImagesToPdf();
            // When the conversion result is not a success, nothing is uploaded.
            if (imagesResult?.Success == true) {
                // When there is no conversion data, the original files are uploaded. When
                // conversion did produce data, the PDFs are uploaded with the non-image files.
                var files = imagesResult?.Data?.Concat(FilesToUpload.Where(f => !IsImage(f))).ToList() ?? FilesToUpload.ToList();
                // Stays null when the file list is empty, and in that case no success message is
                // shown.
                Result<ApiResult> lastResult = null;
                // Files are sent one at a time in list order. A failure ends the loop, so later
                // files are not sent while earlier ones stay uploaded.
                foreach (var file in files) {
                    file.FolderId = folder.Id;
                    lastResult = await FenleFenService.UploadFile(file, folder.CompanyId);
                    if (lastResult.Success) {
                        // AddRecentUploadFolder is called once for every file that uploads
                        // successfully.
                        LocalCacheService.AddRecentUploadFolder(folder);
                    } else {
                        break; // exit on first fail
                    }
                }

                // After the loop this is true only when no failure broke it, which means every
                // file was sent.
                if (lastResult?.Success == true)
                    await CompleteSuccess();
            }
        });

        public MvxAsyncCommand SelectUploadFolderCommand => new MvxAsyncCommand(async () => {
            // Closing the picker without a choice returns null and leaves the selection unchanged.
            var selectedUploadFolder = await NavigationService.Navigate<SelectClientUploadFolderViewModel, UploadFolder>(null);
            if (selectedUploadFolder == null)
                return;

            // An equal folder already in RecentFolders is reused, so the selection lands on the
            // instance the list shows.
            var uploadFolder = RecentFolders.SingleOrDefault(rf => rf.Equals(selectedUploadFolder)) ?? selectedUploadFolder;
            if (uploadFolder == null)
                return;

            uploadFolder.IsSelected = true;
            if (!RecentFolders.Contains(uploadFolder)) {
                RecentFolders.Insert(0, uploadFolder);
                await RaisePropertyChanged(() => HasSelectedUploadFolder);
            }
            // The click command deselects every other folder and raises HasSelectedUploadFolder.
            await UploadFolderClickedCommand.ExecuteAsync(uploadFolder);
        });

        /// <summary>
        /// Returns a success with no data when conversion is off or there are no images, and
        /// UploadCommand then uploads the original files. Otherwise the conversion runs inside
        /// Execution.TryGetResult, with the given message for the failure case.
        /// </summary>
        private async Task<Result<List<UploadFile>>> ConvertImagesToPdf() {
            if (!ConvertPdf)
                return Result<List<UploadFile>>.SuccessResult();

            var images = FilesToUpload.Where(IsImage).ToList();
            if (!images.Any())
                return Result<List<UploadFile>>.SuccessResult();

            return await Execution.TryGetResult(async () => {
                // Example: a.jpg, b.png and notes.docx with both flags on give one PDF named after
                // MergedPdfFileName; with CombinePdf off they give a.pdf and b.pdf. UploadCommand
                // adds notes.docx back in either case.
                if (CombinePdf && HasMultipleImages)
                    return Result<List<UploadFile>>.SuccessResult(await MergeImagesToSinglePdf(images));
                else
                    return Result<List<UploadFile>>.SuccessResult(await CreateSeperatePdfForEachImage(images));
            }, "Het is niet gelukt om een PDF aan te maken.");
        }

        private async Task<List<UploadFile>> MergeImagesToSinglePdf(List<UploadFile> images) {
            var result = new List<UploadFile>();
            var pdfFilename = MergedPdfFileName;
            // All image contents go into one PDF, which takes the user-chosen merged name.
            var savePath = await PdfService.SaveImageAsPdf(images.Select(i => i.Contents), pdfFilename);
            var mergedPdf = new UploadFile(pdfFilename, savePath);
            result.Add(mergedPdf);
            return result;
        }

        private async Task<List<UploadFile>> CreateSeperatePdfForEachImage(List<UploadFile> images) {
            var result = new List<UploadFile>();
            foreach (var image in images) {
                var pdfFilename = GetFilenameForPdf(image);
                var savePath = await PdfService.SaveImageAsPdf(image.Contents, pdfFilename);
                var mergedPdf = new UploadFile(pdfFilename, savePath);
                result.Add(mergedPdf);
            }
            return result;
        }

        /// <summary>
        /// Example: 'scan.jpeg' becomes 'scan.pdf'.
        /// </summary>
        private static string GetFilenameForPdf(UploadFile image) => $"{Path.GetFileNameWithoutExtension(image.Filename)}.pdf";

        public bool HasSelectedUploadFolder => RecentFolders.Any(f => f.IsSelected == true);

        public MvxAsyncCommand<UploadFolder> UploadFolderClickedCommand => new MvxAsyncCommand<UploadFolder>(async uploadFolder => {
            // Compares with Equals rather than by reference, so a folder equal to the clicked one
            // is skipped here and then the clicked one is set selected.
            foreach (var f in RecentFolders.Where(ff => !ff.Equals(uploadFolder))) {
                f.IsSelected = false;
            }
            uploadFolder.IsSelected = true;
            await RaisePropertyChanged(() => HasSelectedUploadFolder);
        });

        private async Task CompleteSuccess() {
            // The singular or plural wording depends on FilesToUpload, not on the converted list,
            // so three images merged into one PDF still get the plural message.
            var msg = FilesToUpload.Count == 1 ? "Het bestand is" : "De bestanden zijn";
            await UserDialogs.AlertAsync(msg + " succesvol geüpload");
            // The result true is handed back to the caller before the screen closes.
            CloseCompletionSource?.SetResult(true);
            await CloseCommand.ExecuteAsync();
        }
        #endregion
    }

}
