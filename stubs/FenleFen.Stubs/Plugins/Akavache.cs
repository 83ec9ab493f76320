// Stand-in for Akavache (and Akavache.Sqlite3): object caches kept as JSON files under
// Device.DataFolder/cache/<ApplicationName>/<cache name>/, one file per key.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive;
using System.Reactive.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Akavache.Sqlite3;
using FenleFen.Stubs;
using Newtonsoft.Json;

namespace Akavache
{
	public interface IBlobCache
	{
		/// <summary>The stored object; fails with KeyNotFoundException when the key is missing or expired.</summary>
		IObservable<T> GetObject<T>(string key);

		IObservable<Unit> InsertObject<T>(string key, T value, DateTimeOffset? absoluteExpiration = null);

		/// <summary>The stored object, or else the fetched one, which is then stored.</summary>
		IObservable<T> GetOrFetchObject<T>(string key, Func<Task<T>> fetchFunc, DateTimeOffset? absoluteExpiration = null);

		/// <summary>
		/// The stored object first, if any; then the fetched one (which is stored) when nothing is stored
		/// or fetchPredicate, given the time the stored one was written, allows it.
		/// </summary>
		IObservable<T> GetAndFetchLatest<T>(string key, Func<Task<T>> fetchFunc, Func<DateTimeOffset, bool> fetchPredicate = null, DateTimeOffset? absoluteExpiration = null);

		IObservable<Unit> Invalidate(string key);

		IObservable<Unit> InvalidateObject<T>(string key);

		IObservable<Unit> InvalidateAll();
	}

	public static class BlobCache
	{
		static string applicationName;

		public static string ApplicationName
		{
			get => applicationName ?? Assembly.GetEntryAssembly()?.GetName().Name ?? "Akavache";
			set => applicationName = value;
		}

		public static IBlobCache LocalMachine { get; } = new SQLitePersistentBlobCache("LocalMachine");
		public static IBlobCache UserAccount { get; } = new SQLitePersistentBlobCache("UserAccount");
		public static IBlobCache Secure { get; } = new SQLitePersistentBlobCache("Secure");
	}
}

namespace Akavache.Sqlite3
{
	/// <summary>The persistent cache (named after the SQLite one it stands in for); its folder follows Device.DataFolder.</summary>
	public class SQLitePersistentBlobCache : IBlobCache
	{
		static readonly object fileLock = new object();
		readonly string name;

		public SQLitePersistentBlobCache(string name)
		{
			this.name = name;
		}

		string Folder => Path.Combine(Device.DataFolder, "cache", BlobCache.ApplicationName, name);

		string FileOf(string key)
		{
			var fileName = Uri.EscapeDataString(key);
			if (fileName.Length > 200)
				fileName = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(key)));
			return Path.Combine(Folder, fileName + ".json");
		}

		class Entry<T>
		{
			public DateTimeOffset CreatedAt { get; set; }
			public DateTimeOffset? Expiration { get; set; }
			public T Value { get; set; }
		}

		Entry<T> Read<T>(string key)
		{
			var file = FileOf(key);
			lock (fileLock)
			{
				if (!File.Exists(file))
					return null;
				var entry = JsonConvert.DeserializeObject<Entry<T>>(File.ReadAllText(file));
				if (entry.Expiration.HasValue && entry.Expiration.Value <= DateTimeOffset.Now)
				{
					File.Delete(file);
					return null;
				}
				return entry;
			}
		}

		void Write<T>(string key, T value, DateTimeOffset? absoluteExpiration)
		{
			var json = JsonConvert.SerializeObject(new Entry<T> { CreatedAt = DateTimeOffset.Now, Expiration = absoluteExpiration, Value = value });
			lock (fileLock)
			{
				Directory.CreateDirectory(Folder);
				File.WriteAllText(FileOf(key), json);
			}
		}

		// The plain operations run at once; their observables just carry the outcome.
		static IObservable<TResult> Done<TResult>(Func<TResult> operation)
		{
			try
			{
				return Observable.Return(operation());
			}
			catch (Exception ex)
			{
				return Observable.Throw<TResult>(ex);
			}
		}

		// The fetching ones run on a pool thread when subscribed, as device work the runner waits for.
		static IObservable<T> OnSubscribe<T>(Func<IObserver<T>, Task> work)
		{
			return Observable.Create<T>(async observer =>
			{
				Device.BeginWork();
				try
				{
					await Task.Run(() => work(observer)).ConfigureAwait(false);
				}
				finally
				{
					Device.EndWork();
				}
			});
		}

		public IObservable<T> GetObject<T>(string key)
		{
			return Done(() =>
			{
				var entry = Read<T>(key);
				if (entry == null)
					throw new KeyNotFoundException($"The given key '{key}' was not present in the cache.");
				return entry.Value;
			});
		}

		public IObservable<Unit> InsertObject<T>(string key, T value, DateTimeOffset? absoluteExpiration = null)
		{
			return Done(() =>
			{
				Write(key, value, absoluteExpiration);
				return Unit.Default;
			});
		}

		public IObservable<T> GetOrFetchObject<T>(string key, Func<Task<T>> fetchFunc, DateTimeOffset? absoluteExpiration = null)
		{
			return OnSubscribe<T>(async observer =>
			{
				var entry = Read<T>(key);
				if (entry != null)
				{
					observer.OnNext(entry.Value);
				}
				else
				{
					var value = await fetchFunc().ConfigureAwait(false);
					Write(key, value, absoluteExpiration);
					observer.OnNext(value);
				}
				observer.OnCompleted();
			});
		}

		public IObservable<T> GetAndFetchLatest<T>(string key, Func<Task<T>> fetchFunc, Func<DateTimeOffset, bool> fetchPredicate = null, DateTimeOffset? absoluteExpiration = null)
		{
			return OnSubscribe<T>(async observer =>
			{
				var entry = Read<T>(key);
				if (entry != null)
					observer.OnNext(entry.Value);
				if (entry == null || fetchPredicate == null || fetchPredicate(entry.CreatedAt))
				{
					var value = await fetchFunc().ConfigureAwait(false);
					Write(key, value, absoluteExpiration);
					observer.OnNext(value);
				}
				observer.OnCompleted();
			});
		}

		public IObservable<Unit> Invalidate(string key)
		{
			return Done(() =>
			{
				lock (fileLock)
					File.Delete(FileOf(key));
				return Unit.Default;
			});
		}

		public IObservable<Unit> InvalidateObject<T>(string key)
		{
			return Invalidate(key);
		}

		public IObservable<Unit> InvalidateAll()
		{
			return Done(() =>
			{
				lock (fileLock)
					if (Directory.Exists(Folder))
						Directory.Delete(Folder, true);
				return Unit.Default;
			});
		}
	}
}
