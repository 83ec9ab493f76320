/*
 * Refresh contract for view models: an async RefreshCommand, start and finish callbacks and hooks,
 * an IsRefreshing flag with its inverse, and empty-label text and visibility.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;

namespace FenleFen.Core.ViewModels
{
	public interface IRefreshableViewModel
	{
		MvxAsyncCommand RefreshCommand { get; }

		Action RefreshStartedAction { get; set; }
		Action RefreshFinishedAction { get; set; }

		bool IsRefreshing { get; set; }
		bool IsNotRefreshing { get; }

		bool ShowEmptyLabel { get; }
		string EmptyLabel { get; set; }

		Task RefreshStarted();
		Task RefreshFinished();
	}
}
