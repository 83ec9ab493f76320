/*
 * Home screen that shows the logged-in user, the active company and the logo taken from BasicInfo.
 * Init loads the info, switches the service to its active company, copies the fields into bindable
 * properties and hands the info to SwitchBrandAction. A main-thread messenger subscription
 * reapplies the same fields whenever a BasicInfoChangedMessage arrives. SelectClientCommand opens
 * the client picker with the current info.
 */
using FenleFen.Core.Api.Services;
using FenleFen.Core.Messages;
using FenleFen.Core.Models;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using System;
using System.Threading.Tasks;
using Fusillade;
using FenleFen.Core.Helpers;

namespace FenleFen.Core.ViewModels
{
    public class DashboardViewModel : BaseViewModel
    {
		IClientService _clientService;
		IMvxCommand _selectClientCommand;
		/// <summary>
		/// The token has to stay in a field, because MvvmCross messenger subscriptions are weak and
		/// end once their token is collected.
		/// </summary>
		MvxSubscriptionToken _messageToken;

        public override string Title => this.LocalisedText("home");

        public string ActiveUserLabel => this.LocalisedText("loggedin");
        public string ActiveClientLabel => this.LocalisedText("selectedclient");
        public string SelectOtherClient => this.LocalisedText("otherclient");

        public Action<BasicInfo> SwitchBrandAction { get; set; }

       
		public DashboardViewModel(IClientService clientService, IMvxMessenger messenger)
		{
			_clientService = clientService;

			_messageToken = messenger.SubscribeOnMainThread<BasicInfoChangedMessage>((msg) =>
			{
				_info = msg.BasicInfo;

				UpdateBindings();
			});
		}

		string _logoLocation;
        public string LogoLocation
		{
			get { return _logoLocation; }
			set
			{
                SetProperty(ref _logoLocation, value);
            }
		}

		string _activeUser;
        public string ActiveUser
		{
			get { return _activeUser; }
			set
			{
			    SetProperty(ref _activeUser, value);
			}
		}

		string _activeClient;
        public string ActiveClient
		{
			get { return _activeClient; }
			set
			{
			    SetProperty(ref _activeClient, value);
			}
		}

		BasicInfo _info;

		public async Task Init()
		{
			await LoadMore();
		}

		/// <summary>
		/// IsLoading is cleared only after every step has finished. SwitchBrandAction is optional
		/// and is skipped when no view has set it.
		/// </summary>
		async Task LoadMore()
		{
			IsLoading = true;
			_info = await _clientService.GetBasicInfoAsync(Priority.Explicit);
            await _clientService.SwitchToClient(_info.ActiveCompanyId, Priority.UserInitiated);
            UpdateBindings();
            SwitchBrandAction?.Invoke(_info);
			IsLoading = false;
		}

		void UpdateBindings()
		{
			LogoLocation = _info.LogoLocation;
			ActiveUser = _info.DisplayUserInfo;
			ActiveClient = _info.ActiveCompanyName;
		}

		/// <summary>
		/// Passes the most recently loaded or messaged info, which is still null before Init or a
		/// message has supplied one.
		/// </summary>
		void SelectClient()
		{
            ShowViewModel<ClientsViewModel, BasicInfo>(_info);
		}

		public IMvxCommand SelectClientCommand =>
		   _selectClientCommand ?? (_selectClientCommand = new MvxCommand(SelectClient));
	}
}
