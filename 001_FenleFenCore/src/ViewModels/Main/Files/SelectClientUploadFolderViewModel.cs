/*
 * Picks an upload folder in two steps. A refresh lists one folder-type entry per company returned
 * for the dossier module, and tapping an entry opens SelectUploadFolderViewModel for that company.
 * When a folder comes back, it becomes this view's own result and this view closes. A null result
 * from the second step keeps this list open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FenleFen.Core.Messages;
using FenleFen.Core.Models;
using FenleFen.Core.ViewModels.Base;
using Microsoft.AppCenter.Crashes;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Xamarin.Essentials;

namespace FenleFen.Core.ViewModels.Main.Files
{
    public class SelectClientUploadFolderViewModel : BaseRefreshableViewModelResult<UploadFolder>
    {
        private SelectUploadFolderViewModelContext _context;
        public MvxObservableCollection<FileOrDirectory> ClientFolders { get; } = new MvxObservableCollection<FileOrDirectory>();
        /// <summary>
        /// Delegates to the command carried by each item, so every item needs its NavigateCommand
        /// set, as RefreshCommandImplementation does.
        /// </summary>
        public MvxAsyncCommand<FileOrDirectory> NavigateCommand { get; } = new MvxAsyncCommand<FileOrDirectory>((FileOrDirectory item) => item.NavigateCommand.ExecuteAsync());

        public override string AnalyticsName => "File Select Upload Folder (Client)";
        protected override string GetTitle => "Uploadmappen";

        public override async Task RefreshCommandImplementation()
        {
            var companies = await FenleFenService.GetCompanyList(AccessModuleType.Dossier);
            if (companies.Success && companies.Data != null)
            {
                // Each company becomes a folder entry. The entry's command captures both the entry
                // and that company's Id.
                var clients_folders = companies.Data.Select(c =>
                {
                    var fd = new FileOrDirectory
                    {
                        Name = c.Name,
                        Type = DossierItemType._Folder
                    };

                    fd.NavigateCommand = new MvxAsyncCommand(() => this.NavigateToFolder(fd, c.Id));

                    return fd;
                });

                // The list is cleared only after a successful, non-null fetch, so a failed call
                // keeps the previous companies on screen.
                ClientFolders.Clear();
                ClientFolders.AddRange(clients_folders);
            }
        }

        /// <summary>
        /// The entry's Name is passed on as the legal entity name, and the method waits for the
        /// nested view's result.
        /// </summary>
        public async Task NavigateToFolder(FileOrDirectory fd, int companyId)
        {
            var ctx = new SelectUploadFolderViewModelContext
            {
                CompanyId = companyId,
                LegalEntityName = fd.Name,
            };

            var selectedUploadFolder = await NavigationService.Navigate<SelectUploadFolderViewModel, SelectUploadFolderViewModelContext, UploadFolder>(ctx);
            if (selectedUploadFolder != null)
            {
                // This is a hack for android, where setting the bool result in SelectUploadFolderViewModel causes the view underneath it to disappear.
                // we add a small delay, before closing so the underlying View remains visible for a couple of milliseconds.
                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    await Task.Delay(50);
                }

                // The result is set before closing, so whoever awaits this view receives the
                // chosen folder.
                CloseCompletionSource.SetResult(selectedUploadFolder);
                await NavigationService.Close(this);
            }
        }
    }
}
