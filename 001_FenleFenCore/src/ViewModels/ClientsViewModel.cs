/*
 * Lets the user choose the active company from the list carried in a BasicInfo parameter. Prepare
 * builds one CompanyViewModel per available company and flags the active one. The SelectedCompany
 * setter keeps a single item flagged. ChangeClientCommand marks the choice, switches the client on
 * the service, closes this screen and resets root navigation.
 */
using FenleFen.Core.Helpers;
using MvvmCross.Core.ViewModels;
using System.Linq;
using System.Threading.Tasks;
using FenleFen.Core.Api.Services;
using FenleFen.Core.Models;
using Fusillade;

namespace FenleFen.Core.ViewModels
{
    public class ClientsViewModel : BaseViewModel<BasicInfo>
    {
        private IClientService _clientService;
        private BasicInfo _info;
		private MvxAsyncCommand<CompanyViewModel> _changeClientCommand;
		private CompanyViewModel selectedCompany;

		public override string Title => this.LocalisedText("selectclient");

		public CompanyViewModel SelectedCompany
		{
            get { return selectedCompany; }
			// The previous item's flag is cleared before the new one is set, so at most one item
			// stays flagged. The Selected flags are plain properties that raise no change
			// notification.
			set
			{
				if (selectedCompany != null)
				{
                    selectedCompany.Selected = false;
                }
                value.Selected = true;
				SetProperty(ref selectedCompany, value);
            }
		}

		public BasicInfo Info
		{
			get { return _info; }
			set
			{
			    SetProperty(ref _info, value);
			}
		}

        public OptimizedObservableCollection<CompanyViewModel> Companies { get; } =
		    new OptimizedObservableCollection<CompanyViewModel>();

		public ClientsViewModel(IClientService clientService)
		{
            _clientService = clientService;
		}

        public MvxAsyncCommand<CompanyViewModel> ChangeClientCommand =>
        _changeClientCommand ?? (_changeClientCommand = new MvxAsyncCommand<CompanyViewModel>(changeClient));

        /// <summary>
        /// The switch is awaited before the screen closes. Root navigation is reset only after
        /// Close, so the next screens are built against the newly active client.
        /// </summary>
        async Task changeClient(CompanyViewModel company)
		{
			IsLoading = true;
			SelectedCompany = company;
            await _clientService.SwitchToClient(company.Id, Priority.UserInitiated);
			IsLoading = false;
            Close(this);
			ChangePresentation(new ResetRootNavigationPresentationHint());
		}

		public override void Prepare(BasicInfo parameter)
		{
			this.Info = parameter;
			// Example: companies 3 and 7 with ActiveCompanyId 7 give two items, and only the
			// second is flagged.
			this.Companies.ReplaceWith(Info.AvailableCompanies.Select(c => new CompanyViewModel
			{
				Id = c.Id,
				Name = c.Name,
				Selected = c.Id == Info.ActiveCompanyId
			}));
			// If the active id matches no company, no item is flagged and SelectedCompany stays
			// unset.
			var sel = this.Companies.Where(c => c.Selected).FirstOrDefault();
			if (sel != null)
			{
                this.SelectedCompany = sel;
			}
		}

		public class CompanyViewModel : IDoNotNeedLocalisation
		{
			public int Id { get; set; }
			public string Name { get; set; }
			public bool Selected { get; set; }
		}
	}
}
