/*
 * Uses the MonkeyCache barrel as a local store, with one key or key prefix for each kind of data
 * and an id added for entries per item. Each Add method empties its key before adding with a fixed
 * lifetime. Readers of prefixed kinds scan all barrel keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using FenleFen.Core.ViewModels.Main.Agreement;
using FenleFen.Core.ViewModels.Main.Files;
using MonkeyCache;
using MonkeyCache.LiteDB;
using MvvmCross;

namespace FenleFen.Core.Services
{
	public class LocalCacheService
	{
		const string accessModuleCacheKey = "accessModules";
		const string contactAvatarCacheKey = "contactAvatarCacheKey_";
		const string recentUploadFolderCacheKeyPrefix = "recentUploadFolder_";
		const string reviewedAgreementCacheKeyPrefix = "reviewedAgreement_";
		const string confirmationMethodCacheKeyPrefix = "confirmationMethod_";
		const string uploadfoldersCacheKeyPrefix = "uploadFolders_";


		public void SetAccessModules(IEnumerable<AccessModule> list)
		{
			Barrel.Current.Empty(accessModuleCacheKey);
			Barrel.Current.Add(accessModuleCacheKey, list, TimeSpan.FromDays(1.5d));
		}

		public AccessModuleList GetAccessModules()
		{
			// When nothing is stored, the list constructor skips the null and an empty list is
			// returned.
			var accessModules = Barrel.Current.Get<IEnumerable<AccessModule>>(accessModuleCacheKey);

			return new AccessModuleList(accessModules);
		}

		public void AddContactAvatar(ContactAvatar contactAvatar)
		{
			string key = $"{contactAvatarCacheKey}{contactAvatar.Id}";
			if (Barrel.Current.Exists(key))
				Barrel.Current.Empty(key);
			Barrel.Current.Add(key, contactAvatar, TimeSpan.FromHours(1));

		}

		public Result<ContactAvatar> GetContactAvatar(int id)
		{
			string key = $"{contactAvatarCacheKey}{id}";			 
			
			// An avatar is only a hit while its file is still on disk; an entry whose file is gone
			// is emptied, so later lookups fail at once.
			if (Barrel.Current.Exists(key))
			{
				ContactAvatar contactAvatar = Barrel.Current.Get<ContactAvatar>(key);
				if (System.IO.File.Exists(contactAvatar.Path))
					return Result<ContactAvatar>.SuccessResult(contactAvatar);
				else
					Barrel.Current.Empty(key);
			}

			return Result<ContactAvatar>.FailedResult("Contact avatar with this Id does not exist or temp file is gone");
		}

		public void AddRecentUploadFolder(UploadFolder selectedFolder)
		{
			// Keyed by folder id, so adding the same folder again renews its 1.5-day lifetime and
			// does not add a second entry.
			string key = recentUploadFolderCacheKeyPrefix + selectedFolder.Id;


			if (Barrel.Current.Exists(key))
				Barrel.Current.Empty(key);

			Barrel.Current.Add(key, selectedFolder, TimeSpan.FromDays(1.5d));
		}

		public List<UploadFolder> GetRecentUploadFolders()
		{
			var keys = Barrel.Current.GetKeys()
				.Where(key => key.StartsWith(recentUploadFolderCacheKeyPrefix));

			var result = keys.Select(key => Barrel.Current.Get<UploadFolder>(key));

			return result.ToList();
		}

		public void AddReviewedAgreement(ReviewedAgreementCache agreement)
		{
			// Company 7 with agreement 42 gives "reviewedAgreement_7_42", so there is one entry
			// per agreement per company.
			string key = $"{reviewedAgreementCacheKeyPrefix}{agreement.CompanyId}_{agreement.AgreementId}";


			if (Barrel.Current.Exists(key))
				Barrel.Current.Empty(key);

			Barrel.Current.Add(key, agreement, TimeSpan.FromHours(1));
		}

		public List<ReviewedAgreementCache> GetReviewedAgreements()
		{
			var keys = Barrel.Current.GetKeys()
				.Where(key => key.StartsWith(reviewedAgreementCacheKeyPrefix));

			var result = keys.Select(key => Barrel.Current.Get<ReviewedAgreementCache>(key));

			return result.ToList();
		}

		public void AddConfirmationMethod(int companyId, ConfirmationMethod confirmationMethod)
		{
			string key = $"{confirmationMethodCacheKeyPrefix}{companyId}";

			if (Barrel.Current.Exists(key))
				Barrel.Current.Empty(key);

			// Stored inside ConfirmationMethodCache, which GetConfirmationMethod unwraps.
			Barrel.Current.Add(key, ConfirmationMethodCache.FromConfirmationMethod(confirmationMethod), TimeSpan.FromDays(1.5d));

		}

		public ConfirmationMethod GetConfirmationMethod(int companyId)
		{
			string key = $"{confirmationMethodCacheKeyPrefix}{companyId}";

			ConfirmationMethodCache confirmationMethod = null;
			if (Barrel.Current.Exists(key))
				confirmationMethod = Barrel.Current.Get<ConfirmationMethodCache>(key);

			// Falls back to LOCAL_AUTH when nothing is cached for the company.
			return confirmationMethod?.ConfirmationMethod ?? ConfirmationMethod.LOCAL_AUTH;
		}

		public void AddUploadFolders(int companyId, List<DossierUploadFolder> uploadFolders)
		{
			string key = $"{uploadfoldersCacheKeyPrefix}{companyId}";

			if (Barrel.Current.Exists(key))
				Barrel.Current.Empty(key);

			Barrel.Current.Add(key, uploadFolders, TimeSpan.FromMinutes(2.0d));
		}

		public List<DossierUploadFolder> GetUploadFolders(int companyId)
		{
			string key = $"{uploadfoldersCacheKeyPrefix}{companyId}";

			// Expired entries are purged first, so Exists below does not find a folder list older
			// than its two-minute lifetime.
			EmptyExpired();

			List<DossierUploadFolder> uploadFolders = null;

			if (Barrel.Current.Exists(key))
				uploadFolders = Barrel.Current.Get<List<DossierUploadFolder>>(key);

			// ToList returns a new list, or null when nothing is cached.
			return uploadFolders?.ToList();
		}

		public void EmptyExpired()
		{
			Barrel.Current.EmptyExpired();
		}

		public void ClearAllSettings()
		{
			Helpers.Settings.Clear();
			Barrel.Current.EmptyAll();
			// Both services come from the MvvmCross IoC container, so they must be registered
			// before this runs.
			Mvx.IoCProvider.Resolve<IBrandService>().SwitchToDefaultBrand();
			Mvx.IoCProvider.Resolve<FenleFenService>().Clear();
		}


	}
}
