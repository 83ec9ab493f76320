/*
 * Lists an online dossier folder. Each refresh clears both lists, fetches the folder by the
 * context's list URI and wraps its files as read-only FileOrDirectory items in FolderContents.
 * AllItems then gets the visible metadata first and those file items after it, so the view can
 * show both in one list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FenleFen.Core.Models;
using MvvmCross.ViewModels;

namespace FenleFen.Core.ViewModels.Main.Files
{
    public class OnlineDossierFilesViewModel : FilesViewModel
    {
        public MvxObservableCollection<object> AllItems { get; } = new MvxObservableCollection<object>();
        /// <summary>
        /// The empty label shows only when the base rule allows it and AllItems, metadata included,
        /// holds nothing.
        /// </summary>
        public override bool ShowEmptyLabel => base.ShowEmptyLabel && !AllItems.Any();

        public override async Task RefreshCommandImplementation()
        {
            // Clearing before the fetch means a failed call leaves the lists empty rather than
            // showing old content.
            AllItems.Clear();
            FolderContents.Clear();

            var onlineDossier = await FenleFenService
                .GetOnlineDossierFolder(_context.OnlineDossier_ListDocsUri);

            if (onlineDossier.Success)
            {
                var files = GetContents(onlineDossier.Data);
                if (files != null)
                    FolderContents.AddRange(files);

                if (onlineDossier.Data?.VisibleMetaData != null)
                    AllItems.AddRange(onlineDossier.Data?.VisibleMetaData);

                if (FolderContents != null)
                    AllItems.AddRange(FolderContents);
            }

            // Raised by hand because ShowEmptyLabel is computed from the collections and has no
            // backing field that would notify.
            await RaisePropertyChanged(() => ShowEmptyLabel);
        }

        protected IEnumerable<FileOrDirectory> GetContents(OnlineDossier dossier)
        {
            // Returns null when the dossier or its file list is null. Select is lazy, so the items
            // are built when AddRange enumerates them.
            return dossier?.Files?.Select(fc =>
            {
                var item = new FileOrDirectory()
                {
                    ParentFolderName = CurrentFolderName,
                    Source = fc,
                    Name = fc.Name,
                    Type = fc.Type,
                    IsWritable = false,
                };

                // Items get navigation only: IsWritable is false and no alternate command is set.
                item.NavigateCommand = GetNavigationCommand(item, false);
                item.AltCommand = null;

                return item;
            });
        }
    }
}
