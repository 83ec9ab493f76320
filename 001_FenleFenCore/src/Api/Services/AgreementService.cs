/*
 * Loads the active company's agreements from the server and keeps them in an Akavache blob cache.
 * Cached data is served first and then refreshed. Each server item is mapped to an Agreement
 * model, and the approval status and remark the user already set locally are copied in from the
 * cached copy. UpdateAgreement writes local edits back to the cache and publishes a change
 * message. SendReviewedAsync posts the decisions, then invalidates the cache and publishes a
 * cleared message. The cache key is looked up again on every operation, so each active company has
 * its own entry.
 */
using Akavache;
using FenleFen.Core.Api.Clients;
using FenleFen.Core.Api.Client;
using FenleFen.Core.Api.Resolvers;
using FenleFen.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

using FenleFen.Core.Api.DTO;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;

using Fusillade;

namespace FenleFen.Core.Api.Services
{
	public class AgreementService : IAgreementService
	{
		private readonly IAuthenticationService authenticationService;
		private readonly IAgreementClient agreementClient;
		private readonly IHttpResponseResolver httpResponseResolver;
		/// <summary>
		/// Uses BlobCache.LocalMachine unless the caller supplies a cache, for example a test or
		/// in-memory cache.
		/// </summary>
		private IBlobCache cache;

		/// <summary>
		/// Builds one key per active company. If basic info is null, no id follows the dot, so
		/// every such call shares the same key.
		/// </summary>
		private async Task<string> getCacheKey()
		{
			var basicInfo = await Mvx.Resolve<IClientService>().GetBasicInfoAsync();
			return $"agreements.{basicInfo?.ActiveCompanyId}";
		}

		/// <summary>
		/// Only authenticationService is null-checked here; the response resolver is always the
		/// default one.
		/// </summary>
		public AgreementService(IAgreementClient agreementClient, IAuthenticationService authenticationService, IBlobCache cache = null)
		{
			if (authenticationService == null)
				throw new ArgumentNullException("authenticationService");

            this.authenticationService = authenticationService;
            this.agreementClient = agreementClient;
            this.httpResponseResolver = new DefaultHttpResponseResolver();

            // Client can enforce list of local cache.
            this.cache = cache ?? BlobCache.LocalMachine;
		}

		/// <summary>
		/// GetAndFetchLatest yields the cached value when one exists and calls the fetch function
		/// when the predicate on the entry's age is true. For example, an entry written 3 seconds
		/// ago gives only the cached value, while one written 10 seconds ago also triggers a fetch.
		/// The fetched value then replaces the cache entry.
		/// </summary>
		public async Task<IObservable<AgreementCollection>> GetAgreementsAsync(Priority priority = Priority.UserInitiated)
		{
			var cacheKey = await getCacheKey().ConfigureAwait(false);
			return cache.GetAndFetchLatest(
				cacheKey,
				async () =>
				{
					var apiKey = await authenticationService.GetTokenAsync().ConfigureAwait(false);
					var serverData = await agreementClient.GetAgreements(apiKey.AuthToken, priority);

					// The merge reads the same cache key, so approvals made through
					// UpdateAgreement survive a refresh that happens before they are sent.
					return await mapAndMergeAgreements(serverData);
				},
				(offset) => DateTimeOffset.Now - offset > TimeSpan.FromSeconds(5),
                null
			);
		}

		/// <summary>
		/// Returns null when nothing is cached for the key, so callers must handle a null
		/// collection.
		/// </summary>
		public async Task<AgreementCollection> GetAgreementsLocalAsync()
		{
			var cacheKey = await getCacheKey().ConfigureAwait(false);
			try
			{
				return await cache.GetObject<AgreementCollection>(cacheKey).ToTask();
			}
			catch (KeyNotFoundException)
			{
				return null;
			}
		}

		/// <summary>
		/// The server list decides which agreements exist. A cached agreement whose Id is absent
		/// from serverData is dropped. ApprovalStatus, ApprovalStatusChanged and Remark are the
		/// only fields taken from the cache.
		/// </summary>
		private async Task<AgreementCollection> mapAndMergeAgreements(AgreementCollectionDTO serverData)
		{
			var cachedData = await GetAgreementsLocalAsync().ConfigureAwait(false);
			var existingAgreements = cachedData?.Agreements ?? new List<Agreement>();

			var agreements = new List<Agreement>();
			foreach (var agreement in serverData.Agreements)
			{
				var agr = new Agreement()
				{
					Id = agreement.Id,
					Typename = agreement.Typename,
					TypeDescription = agreement.TypeDescription,
					GeplaatstVoorClient = agreement.GeplaatstVoorClient,
					Betalingskenmerk = agreement.Betalingskenmerk,
					GeplaatstOp = agreement.GeplaatstOp,
					GeplaatstNotitie = agreement.GeplaatstNotitie,
					Periode = agreement.Periode,
					PeriodeText = getPeriodeText(agreement),
					ViewedByUser = agreement.ViewedByUser,
					NeedsSigning = agreement.DocumentNeedsSigning,
					IsAnnualXBRLReport = agreement.IsAnnualXBRLReport,
                    Files = getFiles(agreement)
				};

				// Load existing aggrements
				var existing = existingAgreements.FirstOrDefault(a => a.Id == agreement.Id);
				if (existing != null)
				{
					agr.ApprovalStatus = existing.ApprovalStatus;
					agr.ApprovalStatusChanged = existing.ApprovalStatusChanged;
					agr.Remark = existing.Remark;
				}

				agreements.Add(agr);
			}

			return new AgreementCollection()
			{
				ApprovalTest = serverData.ApprovalTest,
				ConfirmationMethod = serverData.ConfirmationMethod,
				DisableDeponeren = serverData.DisableDeponeren,
				OtherCompanies = serverData.OtherCompanies,
				Agreements = agreements
			};
		}

		/// <summary>
		/// If the converter yields a non-blank text T, the result is T, a space and Jaar; otherwise
		/// it is Jaar alone.
		/// </summary>
		private string getPeriodeText(AgreementDTO agreement)
		{
			var periode = new PeriodeToStringValueConverter().Convert(agreement.Periode, typeof(string), null, null) as String;
			if (!String.IsNullOrWhiteSpace(periode))
				return $"{periode} {agreement.Jaar}";
			else
				return agreement.Jaar;
		}

		/// <summary>
		/// Yields up to three files in this order: the document itself, the report when RenderUri
		/// is set, and the attachment when NotulenBestandsnaam is set. The document is skipped when
		/// the extension is blank or contains "xbrl". Every file carries the agreement's signing
		/// flag.
		/// </summary>
		private List<AgreementFile> getFiles(AgreementDTO agreement)
		{
			var files = new List<AgreementFile>();
      if (!String.IsNullOrWhiteSpace(agreement.Extension) && !agreement.Extension.Contains("xbrl"))
      {
			  // Add Jaarrekening / Download document
        files.Add(new AgreementFile(agreement.Filename, agreement.Filename, agreement.BestandUri, agreement.DocumentNeedsSigning));
			}

			// Add Rapport / Downloadformatted RenderUri
			if (!String.IsNullOrEmpty(agreement.RenderUri))
			{
				files.Add(new AgreementFile("Rapport", agreement?.HtmlReportFilename ?? "(naamloos)", agreement.RenderUri, agreement.DocumentNeedsSigning));
			}

			// Add Bijlagen / NotulenUri
			if (!String.IsNullOrEmpty(agreement.NotulenBestandsnaam))
			{
				files.Add(new AgreementFile("Bijlagen", agreement.NotulenBestandsnaam, agreement.NotulenUri, agreement.DocumentNeedsSigning));
			}

			return files;
		}

		/// <summary>
		/// Keys are "ea" plus the Id. An approved agreement 7 with remark "ok" gives
		/// approved["ea7"]="approved" and remark["ea7"]="ok". ToDictionary throws if two agreements
		/// share an Id.
		/// </summary>
		public async Task<AccordeerFileResult> SendReviewedAsync(IEnumerable<Agreement> agreements, string pincode, Priority priority = Priority.UserInitiated)
		{
			var approved = agreements.Where(a => a.ApprovalStatus == AgreementStatus.Approved).ToDictionary(a => $"ea{a.Id}", a => "approved");
			var rejected = agreements.Where(a => a.ApprovalStatus == AgreementStatus.Rejected).ToDictionary(a => $"ea{a.Id}", a => "rejected");
			var remark = agreements.Where(a => a.ApprovalStatus != AgreementStatus.Unknown && !string.IsNullOrEmpty(a.Remark)).ToDictionary(a => $"ea{a.Id}", a => a.Remark);
			var approvaldates = GetAnnualReportApprovalDates(agreements);

            var apiKey = await authenticationService.GetTokenAsync().ConfigureAwait(false);

			var result = await agreementClient.SendReviewedAgreementAsync(apiKey.AuthToken, pincode, approved, rejected, remark, approvaldates, priority).ConfigureAwait(false);

			// Invalidation happens only after the send returns without throwing, so the next read
			// fetches fresh server data. It also discards the locally merged statuses.
			var cacheKey = await getCacheKey().ConfigureAwait(false);
			await cache.Invalidate(cacheKey).ToTask().ConfigureAwait(false);
			Mvx.Resolve<IMvxMessenger>().Publish(new AgreementsClearedMessage(this));

			return result;
		}

		/// <summary>
		/// Covers approved annual reports only. For Id 5 with IsEstablished true and an
		/// EstablishDate in June on day 3, the result has eaa_vastgesteld_5="1",
		/// vaststelling_5_Month="6", vaststelling_5_Day="3" and vaststelling_5_Year set to the
		/// year. Without a date, only the eaa_vastgesteld key is added.
		/// </summary>
		private static Dictionary<string, string> GetAnnualReportApprovalDates(IEnumerable<Agreement> agreements)
		{
			var annualReports = agreements.Where(a => a.ApprovalStatus == AgreementStatus.Approved && a.IsAnnualXBRLReport).Select(a => new { Id = a.Id, EstablishDate = a.EstablishDate, IsEstablished = a.IsEstablished });
			var idValue = annualReports.ToDictionary(a => $"eaa_vastgesteld_{a.Id}", a => a.IsEstablished ? "1" : "0");
			var monthValue = annualReports.Where(a => a.EstablishDate.HasValue).ToDictionary(a => $"vaststelling_{a.Id}_Month", a => a.EstablishDate.Value.Month.ToString());
			var dayValue = annualReports.Where(a => a.EstablishDate.HasValue).ToDictionary(a => $"vaststelling_{a.Id}_Day", a => a.EstablishDate.Value.Day.ToString());
			var yearValue = annualReports.Where(a => a.EstablishDate.HasValue).ToDictionary(a => $"vaststelling_{a.Id}_Year", a => a.EstablishDate.Value.Year.ToString());

			// All dictionaries have unique key, so union will always be a unique list
			return idValue.Union(monthValue).Union(dayValue).Union(yearValue).ToDictionary(a => a.Key, a => a.Value);
		}

		/// <summary>
		/// GetObject fails when nothing is cached for the key. If no Id matches, the unchanged
		/// collection is still rewritten and the message is still published. The method returns
		/// true whenever it completes.
		/// </summary>
		public async Task<bool> UpdateAgreement(Agreement agreement)
		{
			var cacheKey = await getCacheKey().ConfigureAwait(false);
			var col = await cache.GetObject<AgreementCollection>(cacheKey).ToTask().ConfigureAwait(false);
			col.Agreements = col.Agreements.Select(a => a.Id == agreement.Id ? agreement : a).ToList();

			await cache.InsertObject(cacheKey, col).ToTask().ConfigureAwait(false);

			Mvx.Resolve<IMvxMessenger>().Publish(new AgreementsChangedMessage(this, col));

			return true;
		}

		public async Task<bool> RequestConfirmationSms()
		{
			try
			{
                var apiKey = await authenticationService.GetTokenAsync().ConfigureAwait(false);
                // The two string arguments are sent empty. This call is awaited without
                // ConfigureAwait, unlike the token call.
                var result = await agreementClient.RequestConfirmationSMS(apiKey.AuthToken, "", "");
				// Any exception, or a null response, is reported as false instead of being thrown.
				return (result != null) ? result.IsSuccessStatusCode : false;
			}
			catch (System.Exception)
			{
				return false;
			}
		}

        /// <summary>
        /// Performs the same invalidate-and-notify step as the end of SendReviewedAsync, but
        /// without sending anything to the server.
        /// </summary>
        public async Task ClearCache()
        {
			var cacheKey = await getCacheKey().ConfigureAwait(false);
			await cache.Invalidate(cacheKey).ToTask().ConfigureAwait(false);
            Mvx.Resolve<IMvxMessenger>().Publish(new AgreementsClearedMessage(this));
		}
    }
}
