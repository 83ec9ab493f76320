/*
 * Lists an agreement's attachments as read-only FileOrDirectory rows. Each refresh rebuilds the
 * collection from the context's Attachments. Tapping a row runs that row's NavigateCommand, which
 * resolves IFileService and asks it to open the attachment.
 */
using System;
using System.Collections.Generic;
using FenleFen.Core.ViewModels.Base;
using MvvmCross.ViewModels;
using System.Threading.Tasks;
using FenleFen.Core.Models;
using MvvmCross;
using FenleFen.Core.Services;
using System.Linq;
using MvvmCross.Commands;

namespace FenleFen.Core.ViewModels.Main.Actions
{
	public class AttachmentsViewModelContext
	{
		public Attachments Attachments { get; set; }
	}
	public class AttachmentsViewModel : BaseRefreshableViewModel<AttachmentsViewModelContext>
	{
		public override string AnalyticsName => "Approval Attachments";
		protected override string GetTitle => "Bijlagen";
		AttachmentsViewModelContext _context;
		public MvxObservableCollection<FileOrDirectory> FolderContents { get; }
				= new MvxObservableCollection<FileOrDirectory>();
		public override void Prepare(AttachmentsViewModelContext parameter)
		{
			_context = parameter;
		}

		public override Task RefreshCommandImplementation()
		{
			// Clearing first keeps repeated refreshes from duplicating rows. The work is
			// synchronous, so a completed task is returned.
			FolderContents.Clear();
			FolderContents.AddRange(_context.Attachments.Select(
				a => new FileOrDirectory
				{
					Source = a,
					Name = a.Name,
					Type = a.Type,
					IsWritable = false,
					NavigateCommand = new MvxAsyncCommand(() => Mvx.IoCProvider.Resolve<IFileService>().TryOpenFileAsync(a))
                }
			));

			return Task.CompletedTask;
		}
		public MvxAsyncCommand<FileOrDirectory> ItemClickCommand => new MvxAsyncCommand<FileOrDirectory>(f => f.NavigateCommand?.ExecuteAsync());
	}
}
