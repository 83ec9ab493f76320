/*
 * Carries an establish date and an established flag as a dialog result. SetProperty raises a
 * change notification whenever either value changes.
 */
using MvvmCross.Core.ViewModels;
using System;

namespace FenleFen.Core.Models
{
	public class AnnualReportEstablishedInfo : MvxViewModel
	{
		DateTime? _establishDate;
		bool _isEstablished;

		public DateTime? EstablishDate
		{
			get { return _establishDate; }
			set { SetProperty(ref _establishDate, value); }
		}

		public bool IsEstablished
		{
			get { return _isEstablished; }
			set { SetProperty(ref _isEstablished, value); }
		}
	}
}
