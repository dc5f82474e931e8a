// Stand-in for Akavache (and Akavache.Sqlite3): the app's persistent key-value caches. UserAccount
// and Secure are two separate stores, each one JSON file (values serialized with Newtonsoft.Json)
// under the app's data folder (the Essentials stand-in's FileSystem.AppDataDirectory). They survive
// a restart. Secure is kept apart only: its encryption is the device keystore's part and is not
// done here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive;
using System.Reactive.Linq;
using Akavache.Sqlite3;
using Newtonsoft.Json;

namespace Akavache
{
	public static class BlobCache
	{
		private static readonly object Gate = new object();
		private static SQLitePersistentBlobCache _userAccount;
		private static SQLiteEncryptedBlobCache _secure;

		public static string ApplicationName { get; set; }

		public static SQLitePersistentBlobCache UserAccount
		{
			get { lock (Gate) return _userAccount ?? (_userAccount = new SQLitePersistentBlobCache(FilePath("useraccount.json"))); }
		}

		public static SQLiteEncryptedBlobCache Secure
		{
			get { lock (Gate) return _secure ?? (_secure = new SQLiteEncryptedBlobCache(FilePath("secure.json"))); }
		}

		/// <summary>
		/// Every change is written when it is made, so there is nothing left to flush: the stores
		/// are closed and are opened again, from their files, on the next use.
		/// </summary>
		public static IObservable<Unit> Shutdown()
		{
			lock (Gate)
			{
				_userAccount = null;
				_secure = null;
			}
			return Observable.Return(Unit.Default);
		}

		private static string FilePath(string name)
		{
			return Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "Akavache", name);
		}
	}

	public static class JsonSerializationMixin
	{
		public static IObservable<Unit> InsertObject<T>(this SQLitePersistentBlobCache cache, string key, T value)
		{
			cache.Set(key, JsonConvert.SerializeObject(value));
			return Observable.Return(Unit.Default);
		}

		/// <summary>A key that was never stored, or was invalidated, ends in KeyNotFoundException.</summary>
		public static IObservable<T> GetObject<T>(this SQLitePersistentBlobCache cache, string key)
		{
			var json = cache.Get(key);
			if (json == null)
				return Observable.Throw<T>(new KeyNotFoundException($"The given key '{key}' was not present in the cache."));
			return Observable.Return(JsonConvert.DeserializeObject<T>(json));
		}

		/// <summary>A missing key gets the value of create, which is stored under it.</summary>
		public static IObservable<T> GetOrCreateObject<T>(this SQLitePersistentBlobCache cache, string key, Func<T> create)
		{
			var json = cache.Get(key);
			if (json != null)
				return Observable.Return(JsonConvert.DeserializeObject<T>(json));
			var value = create();
			cache.Set(key, JsonConvert.SerializeObject(value));
			return Observable.Return(value);
		}
	}
}

namespace Akavache.Sqlite3
{
	/// <summary>One store: its entries, kept in memory and written whole to its file on each change.</summary>
	public class SQLitePersistentBlobCache
	{
		private readonly string _path;
		private readonly Dictionary<string, string> _entries;

		internal SQLitePersistentBlobCache(string path)
		{
			_path = path;
			_entries = File.Exists(path)
				? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
				: new Dictionary<string, string>();
		}

		public IObservable<Unit> Invalidate(string key)
		{
			lock (_entries)
			{
				if (_entries.Remove(key))
					Save();
			}
			return Observable.Return(Unit.Default);
		}

		internal string Get(string key)
		{
			lock (_entries)
				return _entries.TryGetValue(key, out var json) ? json : null;
		}

		internal void Set(string key, string json)
		{
			lock (_entries)
			{
				_entries[key] = json;
				Save();
			}
		}

		private void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(_path));
			File.WriteAllText(_path, JsonConvert.SerializeObject(_entries));
		}
	}

	/// <summary>The secure store: a file of its own, apart from UserAccount's.</summary>
	public class SQLiteEncryptedBlobCache : SQLitePersistentBlobCache
	{
		internal SQLiteEncryptedBlobCache(string path) : base(path)
		{
		}
	}
}
