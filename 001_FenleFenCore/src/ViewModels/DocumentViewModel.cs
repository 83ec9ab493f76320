/*
 * Shows one dossier entry's online archive, with its metadata and files. Prepare stores the entry
 * and starts the load. The service takes the folder id and a key derived from the entry name, and
 * returns an observable sequence. Each archive it emits becomes Document, along with a filtered
 * metadata list. Opening a file goes through the file manager, and only open failures are
 * reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using FenleFen.Core.Api.Services;
using FenleFen.Core.File;
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using static FenleFen.Core.Models.Dossier;
using Fusillade;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace FenleFen.Core.ViewModels
{
	public class DocumentViewModel : BaseViewModel<Models.Dossier.Content>, IDoNotNeedLocalisation
	{
		private IDossierService dossierService;
		private IFileManager fileManager;

		public DocumentViewModel(IDossierService dossierService, IFileManager fileManager)
		{
			this.dossierService = dossierService;
			this.fileManager = fileManager;
		}

		private Content dossier;
		public Content Dossier
		{
			get => dossier;
			set => SetProperty(ref dossier, value);
		}

		private DossierOnlineArchive document;
		public DossierOnlineArchive Document
		{
			get => document;
			set => SetProperty(ref document, value);
		}

		public override string Title => Dossier?.Title;

		private IList<DossierOnlineArchive.Data> metadata;

		public IList<DossierOnlineArchive.Data> Metadata
		{
			get => metadata;
			set => SetProperty(ref metadata, value);
		}

		private MvxAsyncCommand<DossierOnlineArchive.File> openFileCommand;

		public MvxAsyncCommand<DossierOnlineArchive.File> OpenFileCommand =>
			openFileCommand ?? (openFileCommand = new MvxAsyncCommand<DossierOnlineArchive.File>(openFile));

		/// <summary>
		/// Async void override: the dossier is set first so Title and the key builder can read it,
		/// then loading starts.
		/// </summary>
		public async override void Prepare(Content parameter)
		{
			Dossier = parameter;
			await LoadDocument(Dossier);


		}

		private async Task LoadDocument(Content dossier)
		{
			// IsLoading is set back to false when the archive sequence completes or fails.
			IsLoading = true;
			(await dossierService.GetOnlineArchive(dossier.FolderId, createDossierUrl(dossier), Priority.UserInitiated))
				.Subscribe(onOnlineArchiveLoaded,
			ex => { HandleException(ex); IsLoading = false; },
			() => { IsLoading = false; });
		}

		/// <summary>
		/// Builds the key from the UTF-8 bytes of the name. Folder ids starting with "ed_" get an
		/// MD5 hash; all others get Base64, so the name "ab" gives "YWI=". FolderId needs at least
		/// three characters, because Substring(0, 3) throws on shorter ids.
		/// </summary>
		private string createDossierUrl(Content dossier)
		{
			var idbytearray = Encoding.UTF8.GetBytes(dossier.Name);
			var isHashed = dossier.FolderId.Substring(0, 3) == "ed_";
			return isHashed ? CryptoHelper.HashMD5(idbytearray) : Convert.ToBase64String(idbytearray);
		}

		private async Task openFile(DossierFile file)
		{
			try
			{
				// Only OpenFileFailedException is handled; any other exception propagates to the
				// command.
				await fileManager.TryOpenFileAsync(file);
			}
			catch (OpenFileFailedException e)
			{
				HandleException(e);
			}
		}

		private void onOnlineArchiveLoaded(DossierOnlineArchive dossierOnlineArchive)
		{
			Document = dossierOnlineArchive;
			// Drops metadata entries whose key is "Accorderingsrapport" and stores a separate
			// list; Title is then raised again once the archive has arrived.
			Metadata = Document.Metadata.Where(x => x.Key != "Accorderingsrapport").ToList();
			RaisePropertyChanged(() => Title);
		}
	}
}
