/*
 * Declares the network client contracts used by the services: authentication, agreements, company
 * info, dossier folders, news, and a lower-level API contract that takes raw request fields. Most
 * calls take an auth token, a Fusillade Priority that defaults to UserInitiated, and a
 * cancellation token that defaults to none. AuthenticateWithCredentials returns an access code
 * result. SetPincode and SetPincodeWithSms take that access code together with a pincode and
 * return an auth token result, as AuthenticateWithPincode does.
 */
using System.Threading.Tasks;
using FenleFen.Core.Models;
using System.Collections.Generic;
using FenleFen.Core.Api;
using FenleFen.Core.Api.DTO;
using FenleFen.Core.Api.Services;
using Fusillade;

namespace FenleFen.Core.Api.Clients
{
    public interface IAuthenticationClient
    {
        Task<AccessCodeResult>
            AuthenticateWithCredentials(string username, string password, string deviceId);
        Task<AuthTokenResult>
            AuthenticateWithPincode(string pincode, string deviceId);
        /// <summary>
        /// SetPincodeWithSms differs from SetPincode only in its leading smscode argument.
        /// </summary>
        Task<AuthTokenResult>
            SetPincodeWithSms(string smscode, string accessCode, string pincode, string deviceName, string deviceId);
        Task<AuthTokenResult>
            SetPincode(string accessCode, string pincode, string deviceName, string deviceId);
        /// <summary>
        /// Logout and Deregister accept an optional priority and cancellation token, which the four
        /// authentication calls above do not.
        /// </summary>
        Task<object>
            Logout(string auth_token, Priority priority = Priority.UserInitiated,
            System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<object>
            Deregister(string deviceId, Priority priority = Priority.UserInitiated,
            System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
    }

    public interface IAgreementClient
    {
        Task<AgreementCollectionDTO>
            GetAgreements(string authToken, Priority priority = Priority.UserInitiated,
            System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Each review dictionary defaults to null, so a caller passes only the categories it
        /// needs. The pincode is sent along with the auth token.
        /// </summary>
        Task<AccordeerFileResult>
            SendReviewedAgreementAsync(string authToken, string pincode, Dictionary<string, string> approved = null, Dictionary<string, string> rejected = null, Dictionary<string, string> remarks = null, Dictionary<string, string> annualApprovals = null,
                Priority priority = Priority.UserInitiated,
                System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Returns the raw HttpResponseMessage rather than a parsed result, which leaves status
        /// checks and disposal to the caller.
        /// </summary>
        Task<System.Net.Http.HttpResponseMessage>
            RequestConfirmationSMS(string authToken, string appIdentifier, string appVersion,
            Priority priority = Priority.UserInitiated,
            System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
    }

    public interface IClientClient
    {
        Task<BasicInfo>
            GetBasicInfo(string authToken,
                Priority priority = Priority.UserInitiated,
                System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Takes a numeric company id and returns a BasicInfo, the same type GetBasicInfo returns.
        /// </summary>
        Task<BasicInfo>
            SwitchToCompany(string authToken, int companyId,
                Priority priority = Priority.UserInitiated,
                System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
    }

    public interface IDossierClient
    {
        /// <summary>
        /// sortOrder here is a plain string that defaults to null, whereas IDossierService takes
        /// the nullable DossierSortOrder enum.
        /// </summary>
        Task<Dossier>
            GetDossierFolder(string authToken, string folder, int companyId, Priority priority = Priority.UserInitiated, string sortOrder = null,
                System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        /// <summary>
        /// Takes both a folder id and a file URL, and, unlike GetDossierFolder, takes no company
        /// id.
        /// </summary>
        Task<DossierOnlineArchive> GetOnlineArchive(
            string authToken,
            string folderId,
            string fileUrl,
            Priority priority = Priority.UserInitiated, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
    }

    public interface INewsClient
    {
        Task<IEnumerable<NewsArticle>>
            GetArticles(string authToken, Priority priority = Priority.UserInitiated,
            System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
    }

    /// <summary>
    /// Covers the same operations as IAuthenticationClient, but uses snake_case field names and an
    /// explicit app identifier, and has no priority or cancellation parameters.
    /// </summary>
    public interface IFenleFenApi
    {
        Task<AccessCodeResult>
            AuthenticateWithCredentials(string app_identifier, string unique_device_id, string username, string password);
        Task<AuthTokenResult>
            AuthenticateWithPincode(string app_identifier, string unique_device_id, string pincode);
        Task<AuthTokenResult>
            SetPincode(string app_identifier, string unique_device_id, string access_code, string pincode, string deviceName);
        Task<AuthTokenResult>
            SetPincodeWithSms(string app_identifier, string smscode, string unique_device_id, string access_code, string pincode, string deviceName);
        /// <summary>
        /// Logout and Deregister return a bare Task here, whereas IAuthenticationClient returns
        /// Task&lt;object&gt; for the same operations.
        /// </summary>
        Task
            Logout(string auth_token);
        Task
            Deregister(string app_identifier, string unique_device_id);
    }
}
