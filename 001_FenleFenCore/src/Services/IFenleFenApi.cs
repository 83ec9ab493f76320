/*
 * Refit interface from which Refit generates the HTTP client, filling each {placeholder} in a
 * route from the parameter of the same name and sending an Accept: application/json header on
 * every call. Most calls go to the single rest.php5 script and pick the operation through the
 * set_active_module_id and command_id query values, while contact and push-token calls use
 * /direct/rest paths. Authenticate returns an access code result, SetPincode takes an access_code,
 * and most data calls take an auth token.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using FenleFen.Core.Models;
using Refit;

namespace FenleFen.Core.Services
{
	[Headers("Accept: application/json")]
	public interface IFenleFenApi
	{
		/// <summary>
		/// The password dictionary is sent as a URL-encoded form body rather than in the query
		/// string, where the username and device id go.
		/// </summary>
		[Post("/rest.php5?unique_device_id={unique_device_id}&username={username}&app_identifier={app_identifier}")]
		Task<AccessCodeResult> Authenticate(string username, [Body(BodySerializationMethod.UrlEncoded)] Dictionary<string, string> password, string unique_device_id, string app_identifier);

		[Get("/rest.php5?app_identifier={app_identifier}&unique_device_id={unique_device_id}&pincode={pincode}")]
		Task<AuthTokenResult> AuthenticateWithPincode(string pincode, string unique_device_id, string app_identifier);

		[Get("/rest.php5?app_identifier={app_identifier}&unique_device_id={unique_device_id}&pincode={pincode}&access_code={access_code}&device_name={device_name}")]
		Task<AuthTokenResult> SetPincode(string access_code, string device_name, string pincode, string unique_device_id, string app_identifier);

		[Get("/rest.php5?app_identifier={app_identifier}&unique_device_id={unique_device_id}&pincode={pincode}&access_code={access_code}&device_name={device_name}&sms_code={sms_code}")]
		Task<AuthTokenResult> SetPincodeWithSms(string sms_code, string access_code, string device_name, string pincode, string unique_device_id, string app_identifier);

		/// <summary>
		/// The device id is sent under the deletedevicelink query key, not unique_device_id.
		/// </summary>
		[Get("/rest.php5?app_identifier={app_identifier}&deletedevicelink={unique_device_id}")]
		Task<AuthTokenResult> UnregisterDevice(string unique_device_id, string app_identifier);

		[Get("/rest.php5?auth_token={auth_token}&set_active_module_id=base&command_id=baset90")]
		Task<BasicInfo> GetBasicClientInfo(string auth_token);

		/// <summary>
		/// Each of the three company query keys has its own parameter: companyId fills company_id,
		/// companyId2 fills set_active_company_id and companyId3 fills switch_to_company_id. A
		/// caller that wants them equal passes the same id three times.
		/// </summary>
		[Get("/rest.php5?auth_token={auth_token}&set_active_module_id=base&command_id=baset90&switch_to_company_id={companyId3}&company_id={companyId}&set_active_company_id={companyId2}")]
		Task<BasicInfo> GetBasicClientInfo(string auth_token, int companyId, int companyId2, int companyId3);

		/// <summary>
		/// The PHPSESSID argument becomes the entire Cookie header value.
		/// </summary>
		[Get("/direct/rest/contactpersons?auth_token={auth_token}&client_id={companyId}")]
		Task<ContactList> GetContactList([Header("Cookie")] string PHPSESSID, string auth_token, int companyId);

		[Get("/rest.php5?auth_token={authToken}&set_active_module_id=eaa&command_id=eaat40&switch_to_company_id={companyId3}&company_id={companyId}&set_active_company_id={companyId2}")]
		Task<AgreementCollection> GetAgreements(string authToken, int companyId, int companyId2, int companyId3);

		[Post("/rest.php5?auth_token={authToken}&set_active_module_id=eaa&command_id=accorderen_doorvoeren")]
		Task<ApiResult> SendReviewedAgreement(string authToken, [Body(BodySerializationMethod.UrlEncoded)] Dictionary<string, string> data);

		/// <summary>
		/// A POST that carries only the auth token in the query and sends no body.
		/// </summary>
		[Post("/rest.php5?auth_token={authToken}&set_active_module_id=tools&command_id=sendConfirmationSMSJSon")]
		Task<ApiResult> RequestConfirmationSms(string authToken);

		[Get("/rest.php5?auth_token={authToken}&set_active_module_id=dossierpro&command_id=documentso10&switch_to_company_id={companyId3}&company_id={companyId}&show_folder={folderId}&set_active_company_id={companyId2}")]
		Task<Dossier> GetDossierFolder(string authToken, int companyId, int companyId2, int companyId3, string folderId);

		[Get("/rest.php5?auth_token={authToken}&set_active_module_id=dossierpro&command_id=documentso10&documents_search={searchKeyword}&switch_to_company_id={companyId3}&company_id={companyId}&set_active_company_id={companyId2}")]
		Task<Dossier> SearchDossierFolder(string authToken, string searchKeyword, int companyId, int companyId2, int companyId3);

		[Get("/rest.php5?auth_token={authToken}&set_active_module_id=dossierpro&command_id=ListUploadFolders&client_id={companyId}")]
		Task<DossierUploadFolderListApiResult> GetUploadableFolders(string authToken, int companyId);

		/// <summary>
		/// The string body is sent with a form Content-Type header, so the caller has to supply it
		/// already form-encoded.
		/// </summary>
		[Post("/rest.php5?auth_token={authToken}&set_active_module_id=dossierpro&command_id=uploadFiles&switch_to_company_id={companyId3}&company_id={companyId}&set_active_company_id={companyId2}")]
		[Headers("Content-Type: application/x-www-form-urlencoded")]
		Task<ApiResult> UploadFile(string authToken, [Body] string body, int companyId, int companyId2, int companyId3);

		/// <summary>
		/// Returns a plain Task, so no response body is read, and the arguments object is
		/// form-encoded as the body.
		/// </summary>
		[Post("/direct/rest/push-token")]
		Task RegisterPushToken([Header("Cookie")] string PHPSESSID, [Body(BodySerializationMethod.UrlEncoded)] RegisterPushTokenArgs data);
	}
}
