/*
 * Gets the logged-in user's basic info with the token from the authentication service and caches
 * it under one key, in the local machine cache unless another cache is passed in.
 * GetBasicInfoAsync returns the cached value when there is one and otherwise asks the server.
 * SwitchToClient changes company on the server, overwrites the cached value and publishes a change
 * message.
 */
using Akavache;
using FenleFen.Core.Api.Clients;
using FenleFen.Core.Messages;
using FenleFen.Core.Models;
using Fusillade;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using System;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using FenleFen.Core.Api.Client;
using FenleFen.Core.Api.Resolvers;
using FenleFen.Core.HttpExtensions;

namespace FenleFen.Core.Api.Services
{
	public class ClientService : IClientService
	{
		private readonly IAuthenticationService authenticationService;
		private readonly IClientClient client;
		private readonly IHttpResponseResolver httpResponseResolver;
		private readonly IBlobCache cache;

		private const string basicInfoKey = "basicinfo";

		public ClientService(IClientClient clientClient, IAuthenticationService authenticationService, IBlobCache cache = null)
		{
			if (authenticationService == null)
				throw new ArgumentNullException(nameof(authenticationService));

			this.authenticationService = authenticationService;

			this.client = clientClient;
			httpResponseResolver = new DefaultHttpResponseResolver();
			this.cache = cache ?? BlobCache.LocalMachine;
		}

		public System.Threading.Tasks.Task<BasicInfo> GetBasicInfoAsync(Priority priority = Priority.UserInitiated)
		{
			// The fetch runs only on a cache miss, and GetTokenAsync then throws
			// UnauthorizedException if no one is logged in.
			return cache.GetOrFetchObject(basicInfoKey,
					async () =>
					{
						var tokenResult = await authenticationService.GetTokenAsync().ConfigureAwait(false);
						return await client.GetBasicInfo(tokenResult.AuthToken);
					}).FirstOrDefaultAsync().ToTask();
		}

		public async Task<BasicInfo> SwitchToClient(int companyId, Priority priority = Priority.UserInitiated)
		{
			// Get the token
			var token = await authenticationService.GetTokenAsync().ConfigureAwait(false);

            // Go fetch the new basic info
			var basicInfo = await client.SwitchToCompany(token.AuthToken, companyId);

			// Overwriting the key lets later GetBasicInfoAsync calls return the new company's info
			// without a server call.
			await cache.InsertObject<BasicInfo>(basicInfoKey, basicInfo);

			Mvx.Resolve<IMvxMessenger>().Publish(new BasicInfoChangedMessage(this, basicInfo));

			return basicInfo;
		}
	}
}
