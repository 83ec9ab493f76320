/*
 * Dialog view model in which the user picks an establish date and sets an established flag.
 * Confirming closes the dialog and hands both values back as an AnnualReportEstablishedInfo
 * result.
 */
using Acr.UserDialogs;
using FenleFen.Core.Models;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using System;

namespace FenleFen.Core.ViewModels
{
	public class ApprovalAnnualReportViewModel : BaseViewModel<Agreement, AnnualReportEstablishedInfo>
	{
		Agreement _agreement;

		DateTime _establishDate;
		bool _isEstablished;

		public ApprovalAnnualReportViewModel()
		{
			// Defaults to today, so confirming without picking a date returns today's date.
			_establishDate = DateTime.Today;
		}

		public override void Prepare(Agreement agreement)
		{
		}

		public DateTime EstablishDate
		{
			get { return _establishDate; }
			set { SetProperty(ref _establishDate, value); }
		}

		public bool IsEstablished
		{
			get { return _isEstablished; }
			set { SetProperty(ref _isEstablished, value); }
		}

		public IMvxAsyncCommand SelectDateCommand
		{
			get
			{
				// A new command instance is created each time this property is read.
				return new MvxAsyncCommand(async () =>
				{
					var result = await UserDialogs.Instance.DatePromptAsync();
					// Cancelling the date prompt keeps the date already set.
					if (result.Ok)
					{
						EstablishDate = result.SelectedDate;
					}
				});
			}
		}

		public IMvxAsyncCommand OkCommand
		{
			get
			{
				return new MvxAsyncCommand(async () =>
				{
                    // The result is handed over before Close, so it is already in place when the
                    // view model closes.
                    CloseCompletionSource.TrySetResult(new AnnualReportEstablishedInfo
					{
						EstablishDate = EstablishDate,
						IsEstablished = IsEstablished
					});
					Close(this);
				});
			}
		}
	}
}
