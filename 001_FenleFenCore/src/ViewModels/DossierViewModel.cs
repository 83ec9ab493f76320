/*
 * Browses one dossier folder and lists its items with folders first, starting either from root or
 * from the folder given in Prepare. Each item opens according to its kind. Prepare stores the
 * folder, and Initialize takes folderId from it and loads. ReloadData, or a
 * FolderContentChangedMessage carrying the same id, loads again through loadDossier, which sets
 * Dossier and FolderItems on the main thread. Outside selection mode, a subfolder opens as a new
 * DossierViewModel, an online document opens in DocumentViewModel, a text file opens in
 * TxtViewerViewModel and any other file goes to IFileManager. Whether upload is allowed follows
 * the loaded dossier's Uploadright flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FenleFen.Core.Api.Services;
using FenleFen.Core.File;
using FenleFen.Core.Helpers;
using MvvmCross.Platform;
using MvvmCross.Core.ViewModels;
using System.Reactive.Linq;
using FenleFen.Core.Models;
using Fusillade;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Core.Navigation;

namespace FenleFen.Core.ViewModels
{
    public class DossierViewModel : BaseViewModel<Models.Dossier.Content>
    {
        /// <summary>
        /// Default folder id, kept when no folder with a FolderId is passed in.
        /// </summary>
        private string folderId = "root";

        IDossierService dossierService;
        /// <summary>
        /// Static, so one sort order is shared by every dossier view and applies to each later
        /// load.
        /// </summary>
        public static DossierSortOrder SortingMode;
        MvxSubscriptionToken folderChangedSubscription;

        public OptimizedObservableCollection<Models.Dossier.Content> FolderItems { get; set; } = new OptimizedObservableCollection<Models.Dossier.Content>();

        public string DossierLabel => this.LocalisedText("dossier");
        public string NoResultsText => this.LocalisedText("nofiles");
        public string DossierError => this.LocalisedText("dossiererror");


        public override string Title => this.DossierLabel;

        public DossierViewModel(IDossierService dossierService, IMvxMessenger messenger)
        {
            this.dossierService = dossierService;

            // Each instance reacts only to messages about its own folder. Changes to other folders
            // are ignored.
            this.folderChangedSubscription = messenger.SubscribeOnMainThread<FolderContentChangedMessage>(m =>
            {
                if (m.FolderId == this.folderId)
                    if (this.ReloadCommand.CanExecute())
                        this.ReloadCommand.Execute();
            });
        }

        Models.Dossier dossier;
        public Models.Dossier Dossier
        {
            get => dossier;
            set => SetProperty(ref dossier, value);
        }

        public Models.Dossier.Content Folder { get; private set; }

        MvxAsyncCommand<Models.Dossier.Content> openItemCommand;
        public MvxAsyncCommand<Models.Dossier.Content> OpenItemCommand => openItemCommand ?? 
            (openItemCommand = new MvxAsyncCommand<Models.Dossier.Content>(ItemSelected));

        /// <summary>
        /// Runs on the thread pool, and the task from doOpenAsync is not awaited, so ItemSelected
        /// finishes as soon as opening has started. In selection mode a tap opens nothing.
        /// </summary>
        public Task ItemSelected(Models.Dossier.Content doc)
        {
            return Task.Run(() =>
            {
                if(!this.SelectionMode)
                    doOpenAsync(doc);
            });
        }

        public override async Task ReloadData()
        {
            IsRefreshing = true;

            await this.loadDossier(folderId);

            IsRefreshing = false;
        }

        /// <summary>
        /// Called before Initialize, which reads Folder to choose the folder id.
        /// </summary>
        public override void Prepare(Models.Dossier.Content parameter)
        {
            Folder = parameter;
        }

        public override async Task Initialize()
        {
            await Task.Delay(100);
            // These are announced before the dossier loads, so CanUpload is still false at this
            // point. The upload command is re-evaluated again once a dossier arrives.
            RaisePropertyChanged(() => CanUpload);
            RaisePropertyChanged(() => Title);
            GoToUploadCommand.RaiseCanExecuteChanged();

            // If the parameter is null or has no FolderId, folderId stays "root".
            if (Folder?.FolderId != null) folderId = Folder.FolderId;
            await this.loadDossier(folderId);

            await base.Initialize();
        }

        /// <summary>
        /// Completes once the dossier has arrived or failed, so callers such as ReloadData continue
        /// after it.
        /// </summary>
        async Task loadDossier(string folderId = null)
        {
            IsLoading = true;
            var loaded = new TaskCompletionSource<bool>();

            (await this.dossierService.GetDossierAsync(folderId, Priority.UserInitiated, SortingMode))
                .Subscribe(dossier =>
                {
                    RunOnMainThread(() =>
                    {
                        Dossier = dossier;
                        // CanUpload depends on Dossier, so the command is re-evaluated on each
                        // emitted dossier.
                        GoToUploadCommand.RaiseCanExecuteChanged();

                        // A dossier without FolderContent leaves the previous items in place.
                        if (Dossier?.FolderContent != null)
                        {
                            // Sorting on the bool descending puts folders (true) before files
                            // (false). LINQ ordering is stable, so items otherwise keep the order
                            // the service gave them.
                            FolderItems.ReplaceWith(Dossier.FolderContent.OrderByDescending(d => d.IsFolder));
                        }
                        RaisePropertyChanged(() => FolderItems);
                    });
                }, ex =>
                {
                    IsLoading = false;
                    HandleException(ex, Severity.Minor, overrideMessage: DossierError);
                    // TrySetResult tolerates a second completion and releases the await below on
                    // failure as well as on success.
                    loaded.TrySetResult(false);
                }, () =>
                {
                    IsLoading = false;
                    loaded.TrySetResult(true);
                });
            await loaded.Task;
        }

        /// <summary>
        /// IsFolder is checked before Type, so a folder opens as a folder whatever its Type value.
        /// </summary>
        Task doOpenAsync(Models.Dossier.Content item)
        {
            if (item.IsFolder)
            {
                return doOpenFolderAsync(item);
            }

            if (item.Type == DossierItemType._DossierOnline)
            {
                return doOpenDocumentAsync(item);
            }

            return doOpenFileAsync(item);
        }

        /// <summary>
        /// Returns a completed task only to match the Task-returning dispatch in doOpenAsync.
        /// </summary>
        Task doOpenDocumentAsync(Models.Dossier.Content document)
        {
            ShowViewModel<DocumentViewModel, Models.Dossier.Content>(document);
            return Task.FromResult(0);
        }

        async Task doOpenFileAsync(Models.Dossier.Content file)
        {
            // Text files open in the in-app viewer. Other files go to the file manager, whose
            // errors are reported with the default severity.
            if (file.Type == DossierItemType.TXT)
            {
                ShowViewModel<TxtViewerViewModel, Models.Dossier.Content>(file);
            }
            else
            {
                try
                {
                    await Mvx.Resolve<IFileManager>().TryOpenFileAsync(file);
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
            }
        }

        public async void DownloadAndShare(List<Models.Dossier.Content> selectionObjects)
        {
            // Every selected item is cast to DossierFile, so the list must contain only files. A
            // folder would make the cast fail. A failed download is reported and nothing is shared.
            try
            {
                var filePaths = await Mvx.Resolve<IFileManager>().DownloadFiles(selectionObjects.Select<Models.Dossier.Content, DossierFile>(f => f).ToList());
                Mvx.Resolve<IFileViewer>().ShareFiles(filePaths);
            }
            catch (Exception ex)
            {
                HandleException(ex, Severity.Severe);
            }
        }

        Task doOpenFolderAsync(Models.Dossier.Content folder)
        {
            // Called from the thread-pool task started in ItemSelected, so navigation is pushed
            // back to the main thread.
            InvokeOnMainThread(() => Mvx.Resolve<IMvxNavigationService>().Navigate<DossierViewModel, Models.Dossier.Content>(folder));
            return Task.FromResult(0);
        }

        MvxCommand goToUploadCommand;
        public MvxCommand GoToUploadCommand => goToUploadCommand ?? (goToUploadCommand = new MvxCommand(goToUpload, () => CanUpload));

        /// <summary>
        /// False while no dossier has been loaded.
        /// </summary>
        public bool CanUpload => Dossier?.Uploadright ?? false;

        void goToUpload()
        {
            ShowViewModel<DocumentAddViewModel, Models.Dossier>(Dossier);
        }

        /// <summary>
        /// Set from outside through SetSelectionMode; while true, ItemSelected opens nothing.
        /// </summary>
        bool SelectionMode = false;
        public void SetSelectionMode(bool selectionMode)
        {
            SelectionMode = selectionMode;
        }
    }
}
