/*
 * Lets the user pick a company. Prepare receives the currently selected id. A refresh loads the
 * companies for the Agreements module behind a leading show-all entry and marks the selected one.
 * SelectCompanyCommand returns the picked item through the close completion source and then closes
 * the page. The keyword filters the cached list without regard to case. SearchClicked reuses the
 * cache for one refresh, and SearchClosed clears the keyword and reloads.
 */
using System;
using System.Collections.Generic;
using FenleFen.Core.ViewModels.Base;
using MvvmCross.ViewModels;
using System.Threading.Tasks;
using FenleFen.Core.Models.BasicInfo;
using FenleFen.Core.Models;
using System.Linq;
using MvvmCross.Commands;

namespace FenleFen.Core.ViewModels.Main.Actions
{
	public class ClientFilterViewModel : BaseRefreshableViewModel<int, CompanyItem>
	{
		public override string AnalyticsName => "Action Client Filter";
		protected override string GetTitle => "Rechtspersonen";
		protected override bool LockedRefresh => true;

		public string Label_ShowAll => "Toon alles";
		public string Label_KeywordHint => "Zoeken in rechtspersonen";
		public string Label_NoResults => "Geen resultaten";


		private string _keyword;
		public string Keyword
		{
			get
			{
				return _keyword;
			}
			set
			{
				SetProperty(ref _keyword, value);
				RaisePropertyChanged(() => ShowEmptyLabel);
			}
		}

		public MvxObservableCollection<CompanyItem> Companies { get; }
				= new MvxObservableCollection<CompanyItem>();

		public MvxAsyncCommand<CompanyItem> SelectCompanyCommand { get; private set; }

		public ClientFilterViewModel()
		{
			EmptyLabel = Label_NoResults;
			SelectCompanyCommand = new MvxAsyncCommand<CompanyItem>(async (CompanyItem item) =>
			{
				// The result is delivered before the page closes; when no completion source
				// exists, the ?. skips the delivery.
				CloseCompletionSource?.SetResult(item);
				await NavigationService.Close(this);
			});
		}

		private int _selectedCompanyId;
		private List<CompanyItem> Cached_Companies = new List<CompanyItem>();
		private bool _mustRefresh = true;
		public async override Task RefreshCommandImplementation()
		{
			Companies.Clear();
			if (_mustRefresh)
			{
				Result<List<Company>> companies = await FenleFenService.GetCompanyList(AccessModuleType.Agreements);
				// If the call fails or returns null data, Cached_Companies keeps its previous
				// contents, which the keyword filter below then uses.
				if (companies.Success && companies.Data != null)
				{
					Cached_Companies =
						new List<CompanyItem>()
						{
						new CompanyItem
						{
							// The show-all entry has no Company. It is marked selected when the
							// prepared id is default(int), that is 0.
							Name = "Toon alles",
							IsSelected = _selectedCompanyId == default(int),
						}
						};
					Cached_Companies.AddRange(
						companies.Data.Select(
							c =>
							new CompanyItem
							{
								Company = c,
								Name = c.Name,
								IsSelected = _selectedCompanyId == c.Id
							}));
				}
			}
			if (string.IsNullOrEmpty(_keyword))
				Companies.AddRange(Cached_Companies);
			else
				Companies.AddRange(Cached_Companies.Where(c => c.Name.ToLower().Contains(_keyword.ToLower())));

			// Reset after every refresh, so only the refresh right after SearchClicked skips the
			// service call.
			_mustRefresh = true;
		}

		public override void Prepare(int parameter)
		{
			_selectedCompanyId = parameter;
		}

		public override bool ShowEmptyLabel => base.ShowEmptyLabel && !string.IsNullOrEmpty(_keyword) && !Companies.Any();

		public void SearchClosed()
		{
			Keyword = string.Empty;
			RefreshCommand.Execute();
		}

		public void SearchClicked()
		{
			_mustRefresh = false;
			RefreshCommand.Execute();
		}
	}

	public class CompanyItem
	{
		public Company Company { get; set; }
		public string Name { get; set; }
		public bool IsSelected { get; set; }
	}
}
