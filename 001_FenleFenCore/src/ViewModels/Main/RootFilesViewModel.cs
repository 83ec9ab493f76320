/*
 * Adds search to the root folder list. SearchClicked enters search mode and empties the list, and
 * each Keyword change marks the search as not yet run. Refresh loads the company list when Keyword
 * is empty and otherwise searches by keyword. ShowPlaceholder, ShowEmptyLabel and CanUpload derive
 * from search mode, whether a search has run and the list contents, so each step raises them after
 * changing those inputs.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using FenleFen.Core.ViewModels.Main.Files;
using MvvmCross.Commands;

namespace FenleFen.Core.ViewModels.Main
{
    public class RootFilesViewModel : FilesViewModel
    {
        string _keyword;
        /// <summary>
        /// A new keyword marks the previous results as stale until the next refresh runs a search.
        /// </summary>
        public string Keyword { get => _keyword; set { SetProperty(ref _keyword, value); _searchExecuted = false; RaisePropertyChanged(() => ShowEmptyLabel); RaisePropertyChanged(() => ShowPlaceholder); } }

        public override Task Initialize()
        {
            EmptyLabel = Label_NoFiles;
            CanUpload = true;
            return base.Initialize();
        }

        /// <summary>
        /// Upload is hidden while in search mode, even when enabled.
        /// </summary>
        public override bool CanUpload { get => base.CanUpload && !_searchMode; set => base.CanUpload = value; }

        /// <summary>
        /// The placeholder shows only in search mode, before any search has run and while the list
        /// is empty.
        /// </summary>
        public bool ShowPlaceholder => _searchMode && !_searchExecuted && !FolderContents.Any();
        /// <summary>
        /// "No results" shows only after a search with a non-empty keyword returned nothing.
        /// </summary>
        public override bool ShowEmptyLabel => base.ShowEmptyLabel && _searchExecuted && !string.IsNullOrEmpty(_keyword) && !FolderContents.Any();
        public string Label_KeywordHint => "Zoek in Dossier";
        public override string Label_NoFiles => "Geen resultaten";
        bool _searchMode;
        bool _searchExecuted;

        public override async Task RefreshCommandImplementation()
        {
            // An empty keyword falls back to the normal folder list instead of searching.
            if (string.IsNullOrEmpty(Keyword))
            {
                _searchExecuted = false;
                await base.RefreshCommandImplementation();
            }
            else
            {
                _searchExecuted = true;
                FolderContents.Clear();
                await RaisePropertyChanged(() => ShowPlaceholder);


                var dossieronline = await FenleFenService.SearchDossierFolder(Keyword);
                if (dossieronline.Success)
                    FolderContents.AddRange(GetContents(dossieronline.Data));

                await RaisePropertyChanged(() => ShowEmptyLabel);
            }
            await RaisePropertyChanged(() => ShowPlaceholder);
            await RaisePropertyChanged(() => CanUpload);
        }


        public void SearchClosed()
        {
            _searchMode = false;
            // Clearing Keyword also resets _searchExecuted, so the refresh that follows reloads
            // the root list.
            Keyword = string.Empty;
            RefreshCommand.Execute(); // refresh root
        }
        public void SearchClicked()
        {
            // Entering search empties the list and hides upload until a search runs or search is
            // closed.
            _searchMode = true;
            FolderContents.Clear();
            RaisePropertyChanged(() => ShowPlaceholder);
            RaisePropertyChanged(() => ShowEmptyLabel);
            RaisePropertyChanged(() => CanUpload);
        }

    }
}
