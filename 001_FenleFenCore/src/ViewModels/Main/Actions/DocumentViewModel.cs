/*
 * Shows one agreement's document and offers approve or reject. Prepare stores the agreement and
 * allows approval only when the document needs no signing. Initialize downloads the rendered
 * document, saves it through IFileService and passes the string SaveFile returns to the view's
 * LoadFile callback. Both commands open ApproveDocumentViewModel with the same agreement and
 * differ only in Approve.
 */
using System;
using System.Threading.Tasks;
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using FenleFen.Core.Services;
using MvvmCross;
using MvvmCross.Commands;

namespace FenleFen.Core.ViewModels.Main.Actions
{
	public class DocumentViewModelContext
	{
		public Agreement Agreement { get; set; }
	}
	public class DocumentViewModel : BaseViewModel<DocumentViewModelContext>
	{
		public override string AnalyticsName => "Approval Document";
		protected override string GetTitle => "Accorderen";

		
		private DocumentViewModelContext _context;

		public MvxAsyncCommand ShareDocumentCommand => new MvxAsyncCommand(async () =>
		{
		});

		public string Label_Approve => "Akkoord";
		public MvxAsyncCommand ApproveDocumentCommand => new MvxAsyncCommand(async () =>
		{
			await NavigationService.Navigate<ApproveDocumentViewModel, ApproveDocumentViewModelContext>(new ApproveDocumentViewModelContext
			{
				Agreement = _context.Agreement,
				Approve = true
			});
		});
		public string Label_Reject => "Afkeuren";
		public MvxAsyncCommand RejectDocumentCommand => new MvxAsyncCommand(async () =>
		{
			// Approve is left at its default of false, so the next page opens in rejection mode.
			await NavigationService.Navigate<ApproveDocumentViewModel, ApproveDocumentViewModelContext>(new ApproveDocumentViewModelContext
			{
				Agreement = _context.Agreement
			});
		});

		/// <summary>
		/// Set by the view; when it is still null at the end of Initialize, the loaded file is not
		/// passed on.
		/// </summary>
		public Action<string> LoadFile { get; set; }
		
		private bool _canApprove = false;
		public bool CanApprove
		{
			get => _canApprove;
			set => SetProperty(ref _canApprove, value);
		}

		public override void Prepare(DocumentViewModelContext parameter)
		{
			_context = parameter;

			CanApprove = !_context.Agreement.DocumentNeedsSigning;
		}

		public async override Task Initialize()
		{
			await base.Initialize();
			var uri = _context.Agreement.Attachments.RenderOrDefault.DocumentUri;
			Result<FileDownload> documentResult = await FenleFenService.GetDocument(uri);
			// A failed download or save skips LoadFile, and no message is shown here.
			if(documentResult.Success)
			{
				IFileService service = Mvx.IoCProvider.Resolve<IFileService>();
				Result<string> fileResult = await service.SaveFile(documentResult.Data.Bytes, "");
				if (fileResult.Success)
					LoadFile?.Invoke(fileResult.Data);
			}
		}
		
	}
}
