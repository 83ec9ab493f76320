/*
 * Wraps a Refit client for the remote accounting API: it signs in and keeps the access code and
 * auth token that later calls send. It also gathers per-company data (access modules, contacts,
 * agreements, dossier folders, upload folders) by looping over the client's companies. Two caches
 * sit in front of the API: an in-memory basic-info copy kept for five minutes, and the
 * LocalCacheService for modules, avatars, upload folders and reviewed agreements. Most public
 * methods return Task<Result<T>> built through Execution helpers, and they need a successful
 * pincode sign-in first so that _authToken is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using FenleFen.Core.ViewModels.Main.Files;
using MvvmCross;
using Newtonsoft.Json;
using Plugin.Fingerprint.Abstractions;
using Plugin.FirebasePushNotification;
using Refit;
using Xamarin.Essentials;
using DossierUploadFolder = FenleFen.Core.Models.DossierUploadFolder;

namespace FenleFen.Core.Services
{
    public class FenleFenService
    {
        HttpClient _httpClient;
        IFenleFenApi _api;
        /// <summary>
        /// Set by Authenticate and read only by the two SetPincode calls, so a password sign-in
        /// must come before setting a pincode.
        /// </summary>
        string _accessCode;
        /// <summary>
        /// Set by the pincode and unregister calls; passed to nearly every other endpoint and used
        /// to build PHPSessionId.
        /// </summary>
        string _authToken;
        IBrandService _brandService;
        LocalCacheService _localCacheService;
        IFileService _fileService;

        /// <summary>
        /// In-memory copy of the last basic-info response; GetBasicClientInfo reuses it for five
        /// minutes after the timestamp below.
        /// </summary>
        BasicInfo _basicInfoCache;
        DateTime _basicInfoCacheTimeStamp;

        /// <summary>
        /// Falls back to an empty identifier when no brand service or brand resolves.
        /// </summary>
        string APP_IDENTIFIER => BrandService?.GetCurrentBrand()?.AppIdentifier ?? "";

        /// <summary>
        /// Builds a cookie-style session value from the auth token, sent to the contact list and
        /// push registration endpoints.
        /// </summary>
        string PHPSessionId => "PHPSESSID=" + _authToken;

        /// <summary>
        /// Takes a ready client and API, so no brand lookup or IoC resolution happens at
        /// construction.
        /// </summary>
        public FenleFenService(HttpClient httpClient, IFenleFenApi api)
        {
            _httpClient = httpClient;
            _api = api;
        }

        /// <summary>
        /// Resolved lazily from the MvvmCross container on first use and then kept.
        /// </summary>
        public IBrandService BrandService => _brandService ?? (_brandService = Mvx.IoCProvider.Resolve<IBrandService>());

        public FenleFenService()
        {
            Initialize();
        }

        /// <summary>
        /// Points a new HttpClient at the brand endpoint and builds the Refit API on top of it, so
        /// the API and GetDocument share one base address.
        /// </summary>
        void Initialize()
        {
            var endpoint = BrandService?.GetEndpoint();
            _httpClient = new HttpClient
            {
                BaseAddress = new Uri(endpoint)
            };
            _api = RestService.For<IFenleFenApi>(_httpClient, new RefitSettings
            {
                ContentSerializer = new ContentSerializerAndInspector()
            });
        }

        /// <summary>
        /// Drops the cached basic info and both credentials, then rebuilds the client against the
        /// current brand endpoint; the old timestamp stays, but a null cache keeps it from being
        /// used. Local cache contents are not touched here.
        /// </summary>
        public void Clear()
        {
            _basicInfoCache = null;
            _accessCode = null;
            _authToken = null;
            Initialize();
        }


        public LocalCacheService LocalCacheService => _localCacheService ?? (_localCacheService = Mvx.IoCProvider.Resolve<LocalCacheService>());


        public IFileService FileService => _fileService ?? (_fileService = Mvx.IoCProvider.Resolve<IFileService>());

        public Task<Result<AccessCodeResult>> Authenticate(string username, string password)
        {
            Settings.DeviceId = null;
            // The lambda reads Settings.DeviceId when it runs, after the line above has cleared
            // it; the returned access code is stored by SaveAccessToken.
            return Execution.TryGetResult(() => _api.Authenticate(username, new Dictionary<string, string> { { "password", password } }, Settings.DeviceId, APP_IDENTIFIER), postSuccess: SaveAccessToken);
        }

        public Task<Result<AuthTokenResult>> AuthenticateWithPincode(string pincode)
        {
            return Execution.TryGetResult(() => _api.AuthenticateWithPincode(pincode, Settings.DeviceId, APP_IDENTIFIER), postSuccess: SaveAuthToken);
        }

        public Task<Result<AuthTokenResult>> SetPincode(string pincode)
        {
            return Execution.TryGetResult(() => _api.SetPincode(_accessCode, DeviceInfo.Name, pincode, Settings.DeviceId, APP_IDENTIFIER), postSuccess: SaveAuthToken);
        }

        public Task<Result<AuthTokenResult>> SetPincodeWithSms(string smsCode, string pincode)
        {
            return Execution.TryGetResult(() => _api.SetPincodeWithSms(smsCode, _accessCode, DeviceInfo.Name, pincode, Settings.DeviceId, APP_IDENTIFIER), postSuccess: SaveAuthToken);
        }

        public Task<Result<AuthTokenResult>> UnregisterCurrentDevice()
        {
            // The auth token from this response replaces the stored one, in the same way as the
            // pincode calls.
            return Execution.TryGetResult(() => _api.UnregisterDevice(Settings.DeviceId, APP_IDENTIFIER), postSuccess: SaveAuthToken, useMainThread: true);
        }

        void SaveAccessToken(Result<AccessCodeResult> r)
        {
            // A result without data leaves the access code null.
            _accessCode = r?.Data?.AccessCode;
        }

        void SaveAuthToken(Result<AuthTokenResult> r)
        {
            _authToken = r?.Data?.AuthToken;
        }

        /// <summary>
        /// Reports no access when the module list can't be loaded, rather than passing on the
        /// failure.
        /// </summary>
        async Task<bool> CompanyHasAccessFor(int companyId, AccessModuleType module)
        {
            var modules = await GetAllAccessModules();
            return modules.Success ? modules.Data.CheckCompanyAccessFor(companyId, module) : false;
        }

        /// <summary>
        /// Uses cached modules only if the cache holds at least one, so an empty cached list always
        /// leads to a fresh fetch. Otherwise it fetches basic info, then fetches basic info again
        /// per company to read that company's module access.
        /// </summary>
        public Task<Result<AccessModuleList>> GetAllAccessModules(bool firstTryCache = true)
        {
            return Execution.TryGetResult(async () =>
            {
                if (firstTryCache)
                {
                    var modules = LocalCacheService.GetAccessModules();
                    if (modules.Any())
                        return Result<AccessModuleList>.SuccessResult(modules);
                }

                // The company list comes from the five-minute basic-info cache only when
                // firstTryCache is true.
                var basicInfo = (await GetBasicClientInfo(firstTryCache)).Data;
                var allmodules = new AccessModuleList();

                List<BasicInfo.Company> companies = basicInfo.AvailableCompanies.ToList();
                foreach (BasicInfo.Company company in companies)
                {
                    // Reuses basicInfo for the per-company response; the company id fills all
                    // three id parameters, as in the other per-company endpoints.
                    basicInfo = await _api.GetBasicClientInfo(_authToken, company.Id, company.Id, company.Id);
                    basicInfo.ModuleAccess.ForEach(m => allmodules.Add(new AccessModule()
                    {
                        CompanyId = company.Id,
                        ModuleId = m.ModuleId
                    }));
                }

                // The flattened list of company and module pairs is stored even when empty.
                LocalCacheService.SetAccessModules(allmodules);

                return Result<AccessModuleList>.SuccessResult(allmodules);
            });


        }

        /// <summary>
        /// With no purpose, returns every available company; with one, keeps only the companies
        /// whose module list grants that module.
        /// </summary>
        public Task<Result<List<BasicInfo.Company>>> GetCompanyList(AccessModuleType? purpose = null)
        {
            return Execution.TryGetResult(async () =>
            {
                var basicInfo = (await GetBasicClientInfo(true)).Data;
                if (!purpose.HasValue)
                    return Result<List<BasicInfo.Company>>.SuccessResult(basicInfo.AvailableCompanies);

                var modulesResponse = await GetAllAccessModules();
                var modules = modulesResponse.Data;

                return Result<List<BasicInfo.Company>>.SuccessResult(basicInfo.AvailableCompanies.Where(c => modules.CheckCompanyAccessFor(c.Id, purpose.Value)).ToList());
            });
        }

        public Task<Result<BasicInfo>> GetBasicClientInfo(bool firstTryCache = false)
        {
            return Execution.TryGetResult(async () =>
            {
                // Example: a cache set 4.9 minutes ago is returned; at 5.0 minutes or more the API
                // is called again.
                if (firstTryCache && _basicInfoCache !=null && (DateTime.Now-_basicInfoCacheTimeStamp).TotalMinutes<5)
                {
                    return Result<BasicInfo>.SuccessResult(_basicInfoCache);
                }
                // The timestamp is taken before the request, so the five-minute window starts when
                // the fetch starts.
                _basicInfoCacheTimeStamp = DateTime.Now;
                var fromApi = await _api.GetBasicClientInfo(_authToken);
                _basicInfoCache = fromApi;
                return Result<BasicInfo>.SuccessResult(_basicInfoCache);
            });
        }


        /// <summary>
        /// Merges contact lists from every company. It then resolves each contact's avatar from the
        /// cache or by saving its base64 image to a file, and clears the base64 text afterwards.
        /// </summary>
        public Task<Result<List<Contact>>> GetContactList()
        {
            return Execution.TryGetResult(async () =>
            {
                var allContacts = new List<Contact>();

                var companiesResult = await GetCompanyList();
                if (!companiesResult.Success)
                    return Result<List<Contact>>.FailedResult(companiesResult);

                foreach (var company in companiesResult.Data)
                {
                    // A failed or empty list for one company is skipped, and the other companies
                    // still contribute.
                    var contactListResult = await Execution.TryGetResult(() => _api.GetContactList(PHPSessionId, _authToken, company.Id));
                    if (contactListResult?.Data != null && contactListResult.Success)
                    {
                        // Except uses the contacts' equality and also yields distinct items, so a
                        // contact listed by two companies is added once.
                        allContacts.AddRange(contactListResult.Data.Except(allContacts));
                    }
                }

                foreach (var contact in allContacts)
                {
                    // Avatars are keyed by the contact's hash code, which therefore must stay the
                    // same between runs for the cache to hit.
                    var cacheResult = LocalCacheService.GetContactAvatar(contact.GetHashCode());
                    if (cacheResult.Success)
                    {
                        contact.Avatar = cacheResult.Data;
                    }
                    else
                    {
                        var contactId = contact.GetHashCode();
                        // Contacts whose base64 data contains this fixed literal get no avatar
                        // file and no cache entry.
                        if (!contact.AvatarData.Contains("Wl5iZmqKjpKWmp6ipqrKztLW2t7i5usLDxMX"))
                        {
                            var saveFileResult = await Execution.TryGetResult(async () =>
                            {
                                var filename = $"avatar_{contactId}.png";
                                var data = Convert.FromBase64String(contact.AvatarData);

                                // Resizing runs only on Android with a file service that supports
                                // it; if the resize fails, the original bytes are saved.
                                if (DeviceInfo.Platform == DevicePlatform.Android && FileService.SupportsImageResizing)
                                {
                                    var resizeResult = await FileService.ResizeImage(data, 500);
                                    if (resizeResult.Success)
                                        data = resizeResult.Data;
                                }

                                // The file name comes from the hash key, so a later save for the
                                // same contact writes the same name.
                                return await FileService.SaveFileWithName(data, filename);
                            });

                            if (saveFileResult.Success)
                            {
                                var contactAvatar = new ContactAvatar(contactId, saveFileResult.Data);
                                LocalCacheService.AddContactAvatar(contactAvatar);
                                contact.Avatar = contactAvatar;
                            }
                        }
                    }

                    // Runs for every contact, whether or not an avatar was found, so returned
                    // contacts never carry the base64 text.
                    contact.AvatarData = string.Empty;
                }

                return Result<List<Contact>>.SuccessResult(allContacts);
            });
        }

        /// <summary>
        /// Collects agreements for companies with the Agreements module. A failure for one company
        /// is skipped, while a failed company list fails the whole call.
        /// </summary>
        public Task<Result<List<object>>> GetAllAgreements()
        {
            return Execution.TryGetResult(async () =>
            {
                var data = new List<object>();

                var companiesResult = await GetCompanyList(AccessModuleType.Agreements);
                if (!companiesResult.Success)
                    return Result<List<object>>.FailedResult(companiesResult);

                foreach (var company in companiesResult.Data)
                {
                    var dataResult = await getAgreements(company.Id);
                    if (dataResult.Success)
                        data.AddRange(dataResult.Data);
                }
                return Result<List<object>>.SuccessResult(data);
            });
        }

        public Task<Result<List<object>>> GetAgreements(int companyId)
        {
            return Execution.TryGetResult(async () => await getAgreements(companyId));
        }

        /// <summary>
        /// Returns an empty success when the company lacks the Agreements module, so callers can't
        /// tell no access from no agreements. The list mixes server Agreement objects with cached
        /// reviewed entries when withCache is true.
        /// </summary>
        async Task<Result<List<object>>> getAgreements(int companyId, bool withCache = true)
        {
            var result = new List<object>();

            if (!await CompanyHasAccessFor(companyId, AccessModuleType.Agreements))
                return Result<List<object>>.SuccessResult(result);

            var fromApi = await _api.GetAgreements(_authToken, companyId, companyId, companyId);

            // The confirmation method is stored per company before filtering, for later use when a
            // review is confirmed.
            LocalCacheService.AddConfirmationMethod(companyId, fromApi.ConfirmationMethod);
            // Keeps only agreements for the requested company; a null list becomes empty.
            var agreemenst = fromApi.Agreements?.Where(a => a.CompanyId == companyId).ToList() ?? new List<Agreement>();

            result.AddRange(agreemenst);

            if (withCache)
            {
                var fromCaches = LocalCacheService.GetReviewedAgreements();
                foreach (var fromCache in fromCaches.Where(a => a.CompanyId == companyId))
                {
                    result.Add(fromCache);
                }
            }
            return Result<List<object>>.SuccessResult(result);
        }

        public Task<Result<bool>> AgreementStillExists(int companyId, string documentId)
        {
            return Execution.TryGetResult(async () =>
            {
                // Skips the reviewed-agreement cache so that only agreements the server still
                // lists count.
                Result<List<object>> dataResult = await getAgreements(companyId, false);
                if (!dataResult.Success)
                    return Result<bool>.FailedResult(dataResult);

                if (dataResult.Data != null)
                {
                    // Cached entries are not Agreement objects and are filtered out before
                    // matching by Id.
                    var agreement = dataResult.Data.Where(a => a is Agreement).FirstOrDefault((a) => (a as Agreement).Id == documentId);

                    if (agreement != null)
                        return Result<bool>.SuccessResult(true);
                }

                return Result<bool>.SuccessResult(false);
            });
        }

        public Task<Result<ApiResult>> SendReviewedAgreement(AgreementReview review, string PIN_or_SMS)
        {
            return Execution.TryGetResult(async () =>
            {
                var result = await Execution.TryGetResult(async () =>
                {
                    var data = GetReviewedAgreementData(review, PIN_or_SMS);
                    return await _api.SendReviewedAgreement(_authToken, data);
                }, null, true, true);
                // Only a successful send is recorded locally, so the review shows up in later
                // getAgreements results that include the cache.
                if(result.Success)
                    LocalCacheService.AddReviewedAgreement(ReviewedAgreementCache.FromAgreement(review.Agreement));

                return result;
            });
        }

        /// <summary>
        /// Builds the form fields for a review. Example: approving agreement "42" gives key
        /// "approved" with the JSON {"ea42":true}.
        /// </summary>
        Dictionary<string, string> GetReviewedAgreementData(AgreementReview review, string PIN_or_SMS)
        {
            var data = new Dictionary<string, string> {
                { review.Approved ? "approved" : "rejected", JsonConvert.SerializeObject(new Dictionary<string, bool>{  { "ea" + review.Agreement.Id, true } }) }
            };

            if (!string.IsNullOrEmpty(review.RejectReason))
            {
                data.Add("remarks", JsonConvert.SerializeObject(new Dictionary<string, string>
                {
                    {
                        "ea" + review.Agreement.Id,
                        System.Text.RegularExpressions.Regex.Replace(review.RejectReason, @"\r\n?|\n", " ")
                    }
                }));
            }

            if (!string.IsNullOrEmpty(PIN_or_SMS))
            {
                data.Add("pincode", PIN_or_SMS);
            }

            if (review.ReceivingBank.HasValue)
            {
                // The bank enum is sent as its numeric value.
                data.Add("rp_receiving_bank", ((int)review.ReceivingBank.Value).ToString());
            }

            if (review.DateSetDuringShareholdersMeeting.HasValue)
            {
                // The flag is "1" only when the nullable value is true, and "0" otherwise.
                data.Add("eaa_vastgesteld_" + review.Agreement.Id, (review.DateSetDuringShareholdersMeeting == true) ? "1" : "0");
                if (review.ShareholdersDate.HasValue)
                {
                    // The split fields are not zero-padded while the combined field is: month 3,
                    // day 5 give "3" and "5", but "05-03-" in the dd-MM-yyyy string.
                    data.Add($"vaststelling_{review.Agreement.Id}_Year", $"{review.ShareholdersDate.Value.Year}");
                    data.Add($"vaststelling_{review.Agreement.Id}_Month", $"{review.ShareholdersDate.Value.Month}");
                    data.Add($"vaststelling_{review.Agreement.Id}_Day", $"{review.ShareholdersDate.Value.Day}");
                    data.Add($"vaststelling_date_{review.Agreement.Id}", review.ShareholdersDate.Value.ToString("dd-MM-yyyy"));
                }
            }

            return data;
        }

        public Task<Result<ApiResult>> RequestConfirmationSms(bool showConfirmation)
        {
            return Execution.TryGetResult(async () =>
            {
                // Passes retries: 1 to the helper. The result is returned whether or not a message
                // is shown.
                var res = await Execution.TryGetResult(() => _api.RequestConfirmationSms(_authToken), retries: 1);

                if (showConfirmation)
                {
                    // On success the message comes from the response and may be empty, in which
                    // case nothing is shown; on failure a fixed message is used.
                    var message = res.Success ? res?.Data?.GetSuccessMessage() : "Het is niet gelukt om een nieuwe SMS-Code te sturen, probeer dit over 1 minuut nogmaals.";
                    if (!string.IsNullOrEmpty(message))
                    {
                        await Execution.ShowError(message, false, "SMS-Code");
                    }
                }

                return res;
            });
        }

        /// <summary>
        /// Defaults to the "root" folder. Upload rights are filled in only when the API returns a
        /// folder.
        /// </summary>
        public Task<Result<Dossier>> GetDossierFolder(int companyId, string folderId = "root")
        {
            return Execution.TryGetResult(async () =>
            {
                var result = await _api.GetDossierFolder(_authToken, companyId, companyId, companyId, folderId);
                if (result != null)
                {
                    await SetUploadRightsForFolders(result, companyId);
                }

                return result;
            });
        }

        /// <summary>
        /// Merges search hits from every company with the Dossier module into one Dossier. Rights
        /// are set per company before merging, so each item's Writable reflects its own company's
        /// upload folders.
        /// </summary>
        public Task<Result<Dossier>> SearchDossierFolder(string searchKeyword)
        {
            return Execution.TryGetResult(async () =>
            {
                var data = new Dossier();

                var companiesResult = await GetCompanyList(AccessModuleType.Dossier);
                if (!companiesResult.Success)
                    return Result<Dossier>.FailedResult(companiesResult);

                foreach (var company in companiesResult.Data)
                {
                    var result = await _api.SearchDossierFolder(_authToken, searchKeyword, company.Id, company.Id, company.Id);
                    if (result != null)
                    {
                        await SetUploadRightsForFolders(result, company.Id);
                        data.FolderContent.AddRange(result.FolderContent);
                    }
                }
                return Result<Dossier>.SuccessResult(data);
            });
        }

        /// <summary>
        /// Marks the folder and each item writable when its folder id appears in the company's
        /// uploadable list. If that list can't be loaded, everything is marked read-only.
        /// </summary>
        Task SetUploadRightsForFolders(Dossier folder, int companyId)
        {
            return Execution.Try(async () =>
            {
                var validResult = await GetUploadableFolders(companyId);
                if (validResult.Success)
                {
                    folder.Writable = validResult.Data.FirstOrDefault(f => f.FolderId == folder.CurrentFolderId) != null;
                    foreach (var item in folder.FolderContent)
                    {
                        item.Writable = validResult.Data.FirstOrDefault((f) => f.FolderId == item.FolderId) != null;
                    }
                }
                else
                {
                    folder.Writable = false;
                    foreach (var item in folder.FolderContent)
                    {
                        item.Writable = false;
                    }
                }
            }, null, true);
        }

        /// <summary>
        /// A cache miss (null) or firstTryCache false leads to a fetch; only a successful fetch is
        /// written back to the cache.
        /// </summary>
        public Task<Result<List<DossierUploadFolder>>> GetUploadableFolders(int companyId, bool firstTryCache = true)
        {
            return Execution.TryGetResult(async () =>
            {
                if (firstTryCache)
                {
                    var fromCache = LocalCacheService.GetUploadFolders(companyId);
                    if (fromCache != null)
                    {
                        return Result<List<DossierUploadFolder>>.SuccessResult(fromCache);
                    }
                }

                var fromApi = await Execution.TryGetResult(() => _api.GetUploadableFolders(_authToken, companyId));
                if (fromApi.Success)
                {
                    LocalCacheService.AddUploadFolders(companyId, fromApi.Data);
                    return Result<List<DossierUploadFolder>>.SuccessResult(fromApi.Data);
                }
                else
                {
                    return Result<List<DossierUploadFolder>>.FailedResult(fromApi);
                }
            });
        }

        /// <summary>
        /// Groups recently used upload folders by company and makes one uncached API call per
        /// company, keeping folders whose Id is still uploadable.
        /// </summary>
        public Task<Result<List<UploadFolder>>> GetValidRecentUploadFolders()
        {
            return Execution.TryGetResult(async () =>
            {
                var valid = new List<UploadFolder>();

                var recent = LocalCacheService.GetRecentUploadFolders().GroupBy(d => d.CompanyId);
                foreach (var r in recent)
                {
                    var result = await Execution.TryGetResult(() => _api.GetUploadableFolders(_authToken, r.Key));

                    if (result.Success && result.Data != null)
                    {
                        valid.AddRange(r.Where((f) => result.Data.Any(c => c.FolderId == f.Id))); // valid
                    }
                    else
                    {
                        // One company's failure aborts the whole call, and the folders already
                        // validated are discarded.
                        return Result<List<UploadFolder>>.FailedResult(result);
                    }
                }

                return Result<List<UploadFolder>>.SuccessResult(valid);
            });
        }



        /// <summary>
        /// Form-encodes the fields by hand into one string. Example: file name "a b.pdf" becomes
        /// file_name=a+b.pdf, since WebUtility.UrlEncode turns spaces into plus signs.
        /// </summary>
        public Task<Result<ApiResult>> UploadFile(UploadFile file, int companyId)
        {
            var fields = new Dictionary<string, string>
            {
                {"current_folder_id", file.FolderId },
                {"upload_type", file.UploadType },
                {"file_name", file.Filename },
                {"base64filecontent", file.ContentsBase64 },
            };

            var encodedItems = fields.Select(i => WebUtility.UrlEncode(i.Key) + "=" + WebUtility.UrlEncode(i.Value));
            var chain = string.Join("&", encodedItems);

            return Execution.TryGetResult(() => _api.UploadFile(_authToken, chain, companyId, companyId, companyId), $"Er is iets mis gegaan bij het uploaden van bestand \"{file.Filename}\".", true, true, "Bezig met uploaden");
        }

        public Task<Result<FileDownload>> GetDocument(string url)
        {
            return Execution.TryGetResult(async () =>
            {
                // Appends with "&", so the url is expected to carry a query string already.
                url += "&" + WebUtility.UrlEncode("auth_token") + "=" + WebUtility.UrlEncode(_authToken);

                var response = await _httpClient.GetAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    // Gets the body bytes; if the content is null, the result is a failure.
                    var bytes = await response.Content?.ReadAsByteArrayAsync();
                    string filename = null;

                    var headers = response.Content.Headers;

                    if (headers != null && !String.IsNullOrWhiteSpace(headers.ContentDisposition?.FileName))
                    {
                        // Quotes around the Content-Disposition file name are removed; the name
                        // stays null when the header has none.
                        filename = headers.ContentDisposition?.FileName.Replace("\"", "");
                    }

                    return bytes == null
                        ? Result<FileDownload>.FailedResult("Document is leeg")
                        : Result<FileDownload>.SuccessResult(new FileDownload { Bytes = bytes, FileName = filename });
                }
                else if (response.StatusCode == HttpStatusCode.Unauthorized)
                {

                    // A 401 becomes a Refit ApiException rather than a text message, so callers
                    // receive an exception object for unauthorized responses.
                    var apiException = await ApiException.Create(new HttpRequestMessage(), HttpMethod.Get, response, null);
                    return Result<FileDownload>.FailedResult(apiException);
                }
                else
                {
                    // Other status codes give a failure message ending with the status code.
                    return Result<FileDownload>.FailedResult("Onverwachte fout bij het laden van het document.\n" + response?.StatusCode);
                }
            }, null, true, true);
        }

        public Task<Result<OnlineDossier>> GetOnlineDossierFolder(string listdocs_url)
        {
            return Execution.TryGetResult(async () =>
            {
                // Requests the given url as-is, with no auth token added, unlike GetDocument.
                var response = await _httpClient.GetAsync(listdocs_url);

                if (response.IsSuccessStatusCode)
                {
                    var json = await response.Content.ReadAsStringAsync();
                    var parsed = JsonConvert.DeserializeObject<OnlineDossier>(json);
                    return Result<OnlineDossier>.SuccessResult(parsed);
                }
                else if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    var apiException = await ApiException.Create(new HttpRequestMessage(), HttpMethod.Get, response, null);
                    return Result<OnlineDossier>.FailedResult(apiException);
                }
                else
                {
                    return Result<OnlineDossier>.FailedResult("Onverwachte fout bij het laden van het dossier item.\n" + response?.StatusCode);
                }
            }, null, true);
        }

        /// <summary>
        /// Does nothing and returns true when Firebase is not initialized; otherwise it returns the
        /// outcome of Execution.Try.
        /// </summary>
        public async Task<bool> RegisterPushToken()
        {
            if (Settings.FirebaseInitialized)
            {
                return await Execution.Try(async () =>
                {
                    await _api.RegisterPushToken(PHPSessionId, new RegisterPushTokenArgs
                    {
                        AppIdentifier = APP_IDENTIFIER,
                        AuthToken = _authToken,
                        PushToken = Settings.RegisteredForNotifications && Settings.FirebaseInitialized ? CrossFirebasePushNotification.Current.Token : string.Empty,
                        UniqueDeviceId = Settings.DeviceId
                    });
                });
            }
            return true;
        }
    }
}
