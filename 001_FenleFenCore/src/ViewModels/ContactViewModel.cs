/*
 * Shows the contact details of the user's sub office. Init fetches the basic info at
 * user-initiated priority, and any exception goes to HandleException. Setting BasicInfo raises
 * Title, which changes from the localised contact text to the sub-office name. The map command
 * passes the address to a maps service that is resolved when the command runs.
 */
using System;
using System.Threading.Tasks;
using FenleFen.Core.Api.Services;
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using Fusillade;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace FenleFen.Core.ViewModels
{
    public class ContactViewModel: BaseViewModel
    {
        private IClientService clientService;

        public string Contact => this.LocalisedText("contact");

        public string OpenInMaps => this.LocalisedText("openmap");

        /// <summary>
        /// Falls back to the contact text while no info is loaded or when it has no sub-office
        /// name.
        /// </summary>
        public override string Title => BasicInfo?.SubOfficeName ?? Contact;

        private BasicInfo basicInfo;
        public BasicInfo BasicInfo
        {
            get => basicInfo;
            set
            {
                SetProperty(ref basicInfo, value);
                RaisePropertyChanged(() => Title);
            }
        }

        public ContactViewModel(IClientService clientService)
        {
            this.clientService = clientService;
        }

        /// <summary>
        /// Init is async void and cannot be awaited by its caller, so errors from the fetch are
        /// caught here rather than left to escape.
        /// </summary>
        public async void Init()
        {
            try
            {
                await GetBasicInfo();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private async Task GetBasicInfo()
        {
            BasicInfo = await clientService.GetBasicInfoAsync(Priority.UserInitiated);
        }

        private IMvxCommand _showAddressMapCommand;

        public IMvxCommand ShowAddressMapCommand
        {
            get
            {
                // The command is built on first access and the same instance is returned
                // afterwards.
                if (_showAddressMapCommand == null)
                    _showAddressMapCommand = new MvxCommand(()  =>
                    {
                        // The two address lines are joined by one space into a single query for
                        // the maps service. Without loaded BasicInfo there is no address to show.
                        if (basicInfo == null)
                            return;
                        Mvx.Resolve<IMapsService>().ViewAddress(basicInfo.SubOfficeAddressLine1 + " " + basicInfo.SubOfficeAddressLine2);
                    });

                return _showAddressMapCommand;
            }
        }
    }
}
