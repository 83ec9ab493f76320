/*
 * Drives a browsable list of folders and files. With no context it lists companies as root
 * folders, and with a FilesViewModelContext it lists one folder's contents fetched from
 * FenleFenService. Each listed item carries navigation commands built here: tapping a folder
 * pushes a new FilesViewModel with a derived context, and tapping a file either opens it or opens
 * an online dossier view, while the alternate command opens a detail view. Upload shows an action
 * sheet and turns the chosen photo or files into UploadFile entries. It then navigates to
 * UploadViewModel and refreshes this list when that screen returns true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Acr.UserDialogs;
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using FenleFen.Core.ViewModels.Base;
using FenleFen.Core.ViewModels.Main.Files;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Xamarin.Essentials;

namespace FenleFen.Core.ViewModels.Main
{
    /// <summary>
    /// Refreshable view model that takes the folder context as its navigation parameter;
    /// RootFilesViewModel overrides its labels, upload rule and refresh.
    /// </summary>
    public class FilesViewModel : BaseRefreshableViewModel<FilesViewModelContext>
    {
        /// <summary>
        /// Stays null for the root list; the title, RefreshCommandImplementation, the upload target
        /// and the ids passed on by navigation all branch on it.
        /// </summary>
        protected FilesViewModelContext _context;

        public override void Prepare(FilesViewModelContext context)
        {
            _context = context;
            // A null name reads back as "Dossier", and GetContents copies this value into each
            // item's ParentFolderName.
            CurrentFolderName = context.FolderName;
            CanUpload = context.CanUpload;
            EmptyLabel = Label_NoFiles;
        }

        /// <summary>
        /// Strips the ".dossieronline.zip" suffix, so "Reports.dossieronline.zip" is shown as
        /// "Reports"; a null or empty folder name gives "Dossier".
        /// </summary>
        protected override string GetTitle => !string.IsNullOrEmpty(_context?.FolderName) ? _context?.FolderName.Replace(".dossieronline.zip","") : "Dossier";
        public override string AnalyticsName => "Dossier (sub)folder";
        public MvxObservableCollection<FileOrDirectory> FolderContents { get; set; } = new();

        public virtual string Label_NoFiles => "Geen bestanden";
        string currentFolderName;
        public string CurrentFolderName { get => currentFolderName ?? "Dossier"; set => SetProperty(ref currentFolderName, value); }
        
        public string Label_Upload => "Upload";
        bool _canUpload;
        public virtual bool CanUpload { get => _canUpload; set => SetProperty(ref _canUpload, value); }

        /// <summary>
        /// Changes to FolderContents do not notify this property by themselves, so
        /// RefreshCommandImplementation raises it after loading.
        /// </summary>
        public override bool ShowEmptyLabel => base.ShowEmptyLabel && !FolderContents.Any();
        
        /// <summary>
        /// A new command is built on each read; clicked objects that are not FileOrDirectory are
        /// ignored.
        /// </summary>
        public MvxAsyncCommand<object> ItemClickCommand => new MvxAsyncCommand<object>(async (i) =>
        {
            if (i is FileOrDirectory file)
                await file.NavigateCommand?.ExecuteAsync();
        });
        public MvxAsyncCommand UploadCommand => new MvxAsyncCommand(() => Upload(this));
        /// <summary>
        /// Static, so it can run without a folder screen; with vmContext null the upload gets no
        /// target folder and no list is refreshed afterwards.
        /// </summary>
        internal static async Task Upload(FilesViewModel vmContext = null)
        {
            await Execution.Try(async () =>
            {
                const string button_take_photo = "Foto Maken";
                const string button_pick_photo = "Foto Gallerij";
                const string button_pick_file = "Bestanden";
                UploadFile[] uploadFiles = null;
                // The sheet returns the tapped button's text, which is compared with the constants
                // below; cancelling matches none of them, so uploadFiles stays null and nothing is
                // uploaded.
                var choose = await UserDialogs.Instance.ActionSheetAsync("Foto/bestand uploaden", "Annuleren", null,
                    default(System.Threading.CancellationToken?), button_take_photo, button_pick_photo, button_pick_file);
                if (choose == button_take_photo)
                {
                    // When the device cannot capture, this branch does nothing and no upload
                    // follows.
                    if (MediaPicker.IsCaptureSupported)
                    {
                        // A null result means the camera was dismissed, which ends the whole flow.
                        var file = await MediaPicker.CapturePhotoAsync();
                        if (file is null)
                            return;
                        using var data = await file.OpenReadAsync();
                        // Saves the photo stream to a local file under its own name; the result's
                        // Data fills the same UploadFile slot that the file branch fills with a
                        // full path, and a failed save leaves uploadFiles null.
                        var tempFileResult = await Mvx.IoCProvider.Resolve<Services.IFileService>().SaveFileWithName(data, file.FileName
                        );
                        if (tempFileResult.Success)
                        {
                            uploadFiles = new UploadFile[] { new UploadFile(file.FileName, tempFileResult.Data) };
                        }
                    }
                }
                else if (choose == button_pick_photo)
                {
                    var file = await MediaPicker.PickPhotoAsync();
                    if (file is null)
                        return;
                    using var data = await file.OpenReadAsync();
                    var tempFileResult = await Mvx.IoCProvider.Resolve<Services.IFileService>().SaveFileWithName(data, file.FileName
                    );
                    if (tempFileResult.Success)
                    {
                        uploadFiles = new UploadFile[] { new(file.FileName, tempFileResult.Data) };
                    }
                }
                else if (choose == button_pick_file)
                {
                    // A null or empty selection ends the flow before any file is copied.
                    var fileResults = await FilePicker.PickMultipleAsync();
                    if (fileResults?.Any() != true)
                        return;
                    var files = new List<UploadFile>();
                    foreach (var fileResult in fileResults)
                    {
                        // Content-scheme paths are copied to a local file first, read through the
                        // picker's stream; other paths are passed on as they are.
                        if (fileResult.FullPath.StartsWith("content:")) // temp file
                        {
                            using var stream = await fileResult.OpenReadAsync();
                            // The picker stream is buffered in memory so its bytes can be handed
                            // to SaveFile as one array.
                            var data = new MemoryStream();
                            stream.CopyTo(data);
                            var tempFileResult = await Mvx.IoCProvider.Resolve<Services.IFileService>().SaveFile(data.ToArray(), ""
                            );
                            // A file whose save fails is skipped while the rest continue; if every
                            // save fails, an empty array still reaches UploadFile.
                            if (tempFileResult.Success)
                            {
                                files.Add(new UploadFile(fileResult.FileName, tempFileResult.Data));
                            }
                        }
                        else
                        {
                            files.Add(new UploadFile(fileResult.FileName, fileResult.FullPath));
                        }
                    }
                    uploadFiles = files.ToArray();
                }
                
                if (uploadFiles != null)
                    await UploadFile(vmContext, uploadFiles);
            });
        }
        internal static async Task UploadFile(FilesViewModel vmContext, UploadFile[] uploadFiles)
        {
            UploadViewModelContext uploadContext;
            // Without a folder context the upload screen receives only the files; otherwise it
            // also receives the current folder, with a missing CompanyId sent as 0.
            if (vmContext?._context == null)
            {
                uploadContext = new UploadViewModelContext(uploadFiles);
            }   
            else
            {
                var uploadFolder = new UploadFolder()
                {
                    Id = vmContext._context.FolderId,
                    CompanyId = vmContext._context.CompanyId.GetValueOrDefault(),
                    LegalEntity = vmContext._context.CompanyName,
                    Name = vmContext._context.FolderName,
                };
                uploadContext = new UploadViewModelContext(uploadFolder, uploadFiles);
            }
            
            // Waits for the upload screen's bool result; only true triggers a reload of the
            // calling list.
            var success = await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<UploadViewModel, UploadViewModelContext, bool>(uploadContext);
            if (success)
            {
                if (vmContext != null)
                    await vmContext.RefreshCommandImplementation();
            }
        }

        public override async Task RefreshCommandImplementation()
        {
            // Cleared first, so stale items disappear even when the fetch below fails.
            FolderContents.Clear();

           if (_context == null) // root folders
            {
                // Root mode lists the companies returned for the Dossier module, each shown as a
                // folder.
                var dirResult = await FenleFenService.GetCompanyList(AccessModuleType.Dossier);
                if (dirResult.Success && dirResult.Data != null)
                {
                    // Select is lazy; AddRange enumerates it once, and each lambda captures its
                    // own fd so the command can refer back to the item.
                    IEnumerable<FileOrDirectory> clients_folder = dirResult.Data.Select(c =>
                    {
                        FileOrDirectory fd = new FileOrDirectory() 
                        {
                            Name = c.Name,
                            Type = DossierItemType._Folder
                        };
                        // The company id is passed explicitly because the root list has no context
                        // to supply it.
                        fd.NavigateCommand = new MvxAsyncCommand(() => NavigateToFolder(fd, c.Id));
                        return fd;
                    });
                    FolderContents.AddRange(clients_folder);
                }
            }
           else // subfolder
            {
                // Subfolder mode loads the folder by company id (0 when missing) and folder id; on
                // failure the list stays empty.
                var dossieronline = await FenleFenService.GetDossierFolder(_context.CompanyId.GetValueOrDefault(), _context.FolderId);
                if (dossieronline.Success)
                    FolderContents.AddRange(GetContents(dossieronline.Data));
            }
            await RaisePropertyChanged(() => ShowEmptyLabel);
        }
        protected IEnumerable<FileOrDirectory> GetContents(Dossier dossier)
        {
            // Lazy projection over the dossier's items; online dossier items are never writable,
            // whatever their Writable flag says.
            var fod =  dossier.FolderContent.Select(fc =>
            {
                FileOrDirectory fd = new FileOrDirectory()
                {
                    ParentFolderName = CurrentFolderName,
                    Source = fc, // originele data niveau
                    Name = fc.Name,
                    Path = fc.Path,
                    Type = fc.Type,
                    IsWritable = fc.Type != DossierItemType._DossierOnline && fc.Writable
                };

                fd.NavigateCommand = GetNavigationCommand(fd);
                // The alternate command differs only for non-folder items, where it opens the
                // detail view instead.
                fd.AltCommand = GetNavigationCommand(fd, true);

                return fd;
            });

            return fod;
        }

        protected MvxAsyncCommand GetNavigationCommand(FileOrDirectory item, bool altCommand = false)
        {
            return new MvxAsyncCommand(async () =>
            {
                // Folders always open as a nested list, whether or not altCommand is set.
                switch (item.Type)
                {
                    case DossierItemType._Folder:
                        await NavigateToFolder(item);
                        break;
                    default:
                        if (altCommand)
                            await NavigationService.Navigate<FileDetailViewModel, FileDetailContext>(new FileDetailContext()
                            {
                                Item = item
                            });
                        else
                        {
                            // A source without ListDocsUri is a plain file opened through the file
                            // service; one with it is shown as an online dossier.
                            var dossierItem = item?.Source?.AsDossierItem();
                            if (string.IsNullOrEmpty(dossierItem?.ListDocsUri))
                                await Mvx.IoCProvider.Resolve<Services.IFileService>().TryOpenFileAsync(item?.Source);
                            else
                                await NavigateToOnlineDossier(item);
                        }
                        break;
                }
            });
        }

        async Task NavigateToFolder(FileOrDirectory item, int? companyId = null)
        {
            // CompanyId comes from the explicit id given for root company folders, then the
            // current context, then the item's source. CompanyName keeps the current context's
            // value, so the company name chosen at the root carries down every level; the current
            // FolderId becomes the parent.
            await NavigationService.Navigate<FilesViewModel, FilesViewModelContext>(new FilesViewModelContext()
            {
                CompanyId = companyId ?? _context?.CompanyId ?? item.Source?.AsDossierItem()?.companyId,
                CompanyName = _context?.CompanyName ?? item.Name,
                ParentFolderId = _context?.FolderId,
                FolderName = item.Name,
                FolderId = item.Source?.AsDossierItem().FolderId,
                CanUpload = item.IsWritable
            });
        }
        async Task NavigateToOnlineDossier(FileOrDirectory item)
        {
            // Uses the current folder's id, or the item's own when there is no context; with
            // neither, nothing opens.
            var folderId = _context?.FolderId ?? item?.Source?.AsDossierItem()?.FolderId;
            if (string.IsNullOrEmpty(folderId)) return;
            // Online dossier lists receive the item's ListDocsUri and never allow uploads.
            await NavigationService.Navigate<OnlineDossierFilesViewModel, FilesViewModelContext>(new FilesViewModelContext()
            {
                CompanyId = _context?.CompanyId,
                CompanyName = _context?.CompanyName,
                ParentFolderId = folderId,
                OnlineDossier_ListDocsUri = item.Source?.AsDossierItem().ListDocsUri,
                FolderName = item.Name,
                FolderId = item.Source?.AsDossierItem().FolderId,
                CanUpload = false
            });
        }
    }
}
