/*
 * Builds the contact screen as one flat list of mixed display blocks: a group per contact,
 * followed by the office phone, email and address. A refresh clears Blocks, fetches the contact
 * list and then the basic client info, and appends blocks in that order. Exactly one contact is
 * shown with the large name block and the header hidden; zero or several contacts get small name
 * blocks and a visible header. Each action block carries an async callback that hands off to a
 * Xamarin.Essentials feature (SMS, dialer, email composer or maps). The SMS, dialer and email
 * callbacks catch FeatureNotSupportedException, so on a device without the feature they do
 * nothing.
 */
using System.Collections.Generic;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System.Linq;
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using FenleFen.Core.ViewModels.Main.Contact;
using FenleFen.Core.ViewModels.Main.Files;
using System;
using System.Threading.Tasks;
using MvvmCross.Logging;
using Xamarin.Essentials;
using System.IO;

namespace FenleFen.Core.ViewModels.Main
{
    public class ContactViewModel : BaseRefreshableViewModel
    {

        public override async Task Initialize()
        {
            var imageHeaderUrlResult = await BrandService.GetHeaderImagePath(true);
            ImageHeaderUrl = imageHeaderUrlResult?.Data;
            var whiteHeaderUrlResult = await BrandService.GetHeaderImagePath(false);
            ImageHeaderUrl = whiteHeaderUrlResult?.Data;
        }

        public override string AnalyticsName { get; }
        protected override string GetTitle => "Contact";
        /// <summary>
        /// Typed as object because the list mixes label, contact-name and action block types.
        /// </summary>
        public MvxObservableCollection<object> Blocks { get; set; } = new MvxObservableCollection<object>();

        public string Label_OfficeInfo => "Kantoorgegevens";
        public string Label_GeneralPhone => "Algemeen telefoonummer";
        public string Label_Phone => "Telefoonummer";
        public string Label_Email => "E-mailadres";
        public string Label_Address => "Adres";

        private string _imageHeaderUrl;
        public string ImageHeaderUrl
        {

            get => _imageHeaderUrl;
            set
            {
                SetProperty(ref _imageHeaderUrl, value);
            // HideLogo reads the backing field, so it is notified after every assignment.
            RaisePropertyChanged(() => HideLogo);
        }
    }

        /// <summary>
        /// True only when the path is non-empty and an existing local file.
        /// </summary>
        public bool HideLogo => !string.IsNullOrEmpty(_imageHeaderUrl) && File.Exists(_imageHeaderUrl);


        /// <summary>
        /// The header starts hidden and is shown only when the contact count is not exactly one;
        /// a later single contact hides it again.
        /// </summary>
        private bool _hideHeader = true;
        public bool HideHeader
        {
            get => _hideHeader;
            set => SetProperty(ref _hideHeader, value);
        }

        public override async Task RefreshCommandImplementation()
        {
            // Cleared first so that repeated refreshes never duplicate blocks.
            Blocks.Clear();

            // Starts empty, so a failed fetch falls into the zero-or-several branch: no contact
            // blocks are added and the header is shown.
            var allContacts = new List<Models.Contact>();
            var contactsResult = await FenleFenService.GetContactList();
            if (contactsResult.Success)
                allContacts = contactsResult.Data;

            // Exactly one contact gets the big name block and hides the header; for example, two
            // contacts give two small-name groups with the header visible.
            if (allContacts.Count == 1)
            {
                HideHeader = true;
                Blocks.AddRange(CreateContactBlocks(allContacts.FirstOrDefault(), true));
            }
            else
            {
                HideHeader = false;
                Blocks.AddRange(allContacts.SelectMany(c
                    => CreateContactBlocks(c)));
            }

            // Office details are appended after the contacts whatever the contact fetch returned;
            // they are skipped only when this call fails.
            var basicInfoResult = await FenleFenService.GetBasicClientInfo(true);
            if (basicInfoResult.Success)
            {
                // The two address lines are joined with a newline for display; GetAddress replaces
                // it with a space for the map search.
                Blocks.AddRange(new object[] { GetSmallName("Kantoorgegevens"),
                    GetPhone(basicInfoResult.Data.SubOfficePhone),
                    GetEmail(basicInfoResult.Data.SubOfficeEmail),
                    GetAddress(basicInfoResult.Data.SubOfficeAddressLine1 + "\n" + basicInfoResult.Data.SubOfficeAddressLine2) });
            }
        }

        private object[] CreateContactBlocks(Models.Contact contact, bool bigName = false)
        {
            // A null contact contributes no blocks.
            if (contact == null) return new object[] { };

            // Blocks follow the order name, mobile (with SMS and call actions), landline (call
            // only), email. Missing details become null and are filtered out, so a contact with
            // only an email yields two blocks.
            return new object[]
                {
                    bigName ? (object)GetBigName(contact) : GetSmallName(contact),
                    contact.HasMobileNumber ? GetPhone(contact.MobileNumber) : null,
                    contact.HasTelephoneNumber ? GetPhone(contact.TelephoneNumber, false) : null,
                    contact.HasEmail ? GetEmail(contact.Email) : null
                }
                .Where(d => d != null)
                .ToArray();
        }

        private ContactActionBlock GetAddress(string address)
        {
            // Tapping opens the platform map with the address as the street, newlines replaced by
            // spaces, so "A 1\n1234 B" becomes "A 1 1234 B".
            return new ContactActionBlock(Label_Address, address, async () =>
            {
                await Map.OpenAsync(new Placemark { Thoroughfare = address.Replace("\n", " ") });
            }, ContactActionBlock.Icon.Location);
        }


        /// <summary>
        /// Overload for plain text headers, used for the office section title.
        /// </summary>
        private static LabelItem GetSmallName(string name)
        {
            return LabelItem.CreateHeader(name);
        }

        /// <summary>
        /// Small name block, used for each contact when there are zero or several contacts.
        /// </summary>
        private static ContactNameBlock GetSmallName(Models.Contact contact)
        {
            return new ContactNameBlock(contact.Name, contact.Avatar);
        }

        private static ContactBigNameBlock GetBigName(Models.Contact contact)
        {
            return new ContactBigNameBlock(contact.Name, contact.Avatar);
        }

        private ContactActionBlock GetPhone(string phone, bool showMessageButton = true)
        {
            // With the message button the block gets two actions, the SMS composer first and the
            // dialer second; without it the dialer is the only action.
            if (showMessageButton)
            {
                return new ContactActionBlock(Label_Phone, phone, async () =>
                {
                    await SendSms(phone);
                },
                    ContactActionBlock.Icon.Message,
                    async () =>
                    {
                        try
                        {
                            // An unsupported dialer is caught and ignored, so the tap then does
                            // nothing.
                            PhoneDialer.Open(phone);
                        }
                        catch (Xamarin.Essentials.FeatureNotSupportedException)
                        { }
                    },
                    ContactActionBlock.Icon.Phone);
            }

            return new ContactActionBlock(Label_Phone, phone, async () =>
            {
                try
                {
                    PhoneDialer.Open(phone);
                }
                catch (Xamarin.Essentials.FeatureNotSupportedException)
                { }
            }, ContactActionBlock.Icon.Phone);
        }

        private ContactActionBlock GetEmail(string email)
        {
            // Opens the email composer addressed to this single recipient; an unsupported composer
            // is ignored.
            return new ContactActionBlock(Label_Email, email, async () =>
            {
                try
                {
                    await Email.ComposeAsync(new EmailMessage
                    {
                        To = new List<string> { email }
                    });
                }
                catch (Xamarin.Essentials.FeatureNotSupportedException)
                { }

            }, ContactActionBlock.Icon.Email);
        }

        /// <summary>
        /// Opens the SMS composer with an empty body for the recipient. Every exception is
        /// swallowed, so callers never see a failure.
        /// </summary>
        public async Task SendSms(string recipient)
        {
            try
            {
                var message = new SmsMessage("", recipient);
                await Sms.ComposeAsync(message);
            }
            catch (Xamarin.Essentials.FeatureNotSupportedException)
            {
                // Sms is not supported on this device.
            }
            catch (Exception)
            {
                // Other error has occurred.
            }
        }
    }
}
