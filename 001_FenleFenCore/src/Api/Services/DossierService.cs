/*
 * Loads dossier folders and online archives through the API clients using Akavache's
 * cache-then-fetch pattern, and uploads files into folders. Every cache key comes from
 * getCacheKey, which asks the client service for basic info and stores it in the shared basicInfo
 * field. The dossier fetch reads the company id from that field, so the key has to be awaited
 * before the fetch runs. A successful upload clears the folder's cached dossiers and publishes a
 * messenger message.
 */
using Akavache;
using FenleFen.Core.Api.Clients;
using FenleFen.Core.Models;
using Fusillade;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;
using System;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace FenleFen.Core.Api.Services
{
    /// <seealso cref="FenleFen.Core.Api.Services.IDossierService" />
    public class DossierService : IDossierService
    {
        private readonly IAuthenticationService authenticationService;
        private readonly IDossierClient dossierClient;
        private readonly IFileClient fileClient;
        /// <summary>
        /// Falls back to BlobCache.LocalMachine when no cache is injected.
        /// </summary>
        private IBlobCache cache;
        /// <summary>
        /// Overwritten on every getCacheKey call and read later by the dossier fetch lambda.
        /// </summary>
        private BasicInfo basicInfo;

        public DossierService(
            IDossierClient dossierClient,
            IAuthenticationService authenticationService,
            IFileClient fileClient,
            IBlobCache cache = null)
        {
            // Only the authentication service is null-checked; the clients are stored as given.
            if (authenticationService == null) throw new ArgumentNullException(nameof(authenticationService));

            this.authenticationService = authenticationService;
            this.fileClient = fileClient;
            this.dossierClient = dossierClient;
            this.cache = cache ?? BlobCache.LocalMachine;
        }

        public async Task<IObservable<Dossier>> GetDossierAsync(string folder, Priority priority = Priority.UserInitiated, DossierSortOrder? sortOrder = null)
        {
            // Emits the cached dossier first (if any), then the freshly fetched one; the key, per
            // folder and sort order, is awaited before the observable is built.
            return cache.GetAndFetchLatest<Dossier>(await getCacheKey($"{folder}.{sortOrder}"), async () =>
            {
                AuthTokenResult authTokenResult = await authenticationService.GetTokenAsync();
                // The company id comes from basicInfo, set by the getCacheKey call awaited just
                // before. A null sort order is passed on as null.
                return await this.dossierClient.GetDossierFolder(authTokenResult.AuthToken, folder, basicInfo.ActiveCompanyId, priority, sortOrder?.ToString());
            });
        }

        public async Task<IObservable<DossierOnlineArchive>> GetOnlineArchive(string folderId, string fileUrl, Priority priority = Priority.UserInitiated)
        {
            // The trailing predicate refetches a cached archive only once it is more than an hour
            // old, so an entry cached 90 minutes ago is fetched again.
            return cache.GetAndFetchLatest<DossierOnlineArchive>(await getCacheKey($"{folderId}.{fileUrl}"), async () =>
            {
                AuthTokenResult auth = await authenticationService.GetTokenAsync().ConfigureAwait(false);
                return await this.dossierClient.GetOnlineArchive(auth.AuthToken, folderId, fileUrl, priority); ;
            },
                (offset) => DateTimeOffset.Now - offset > new TimeSpan(1, 0, 0)
            );
        }

        public async Task UploadFile(string uploadType, string filename, string folderId, byte[] contentBytes, Priority priority = Priority.UserInitiated)
        {
            AuthTokenResult auth = await authenticationService.GetTokenAsync().ConfigureAwait(false);

            try
            {
                // The file content is sent as a Base64 string, so 3 bytes become 4 characters.
                await fileClient.UploadFile(
                      auth.AuthToken,
                      uploadType,
                      filename,
                      folderId,
                      Convert.ToBase64String(contentBytes));
                // Uses the same key format as GetDossierAsync, for every sort order, so the next
                // load of this folder cannot be served from the stale cache.
                foreach (var sortOrder in Enum.GetNames(typeof(DossierSortOrder)).Append(""))
                    await cache.InvalidateObject<Dossier>(await getCacheKey($"{folderId}.{sortOrder}"));
                // Sent only after the upload and all invalidations succeed; any failure is
                // rethrown unchanged.
                Mvx.Resolve<IMvxMessenger>().Publish(new FolderContentChangedMessage(this, folderId));
            }
            catch (Exception)
            {
                throw;
            }
        }

        private async Task<string> getCacheKey(string path)
        {
            basicInfo = await Mvx.Resolve<IClientService>().GetBasicInfoAsync();
            // With company 7, folder "inbox" and no sort order, the key is "dossier.7.inbox.",
            // because a null interpolates as empty. That is why the upload loop also clears the ""
            // suffix.
            return $"dossier.{basicInfo.ActiveCompanyId}.{path}";
        }
    }
}
