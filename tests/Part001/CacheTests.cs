/*
 * Checks the URL cache against a fresh temporary file for each test: entries survive close and
 * reopen, a partial update merges with the stored fields, expired entries stay hidden, and a file
 * that is not a cache is replaced instead of failing the open.
 */
using System;
using System.IO;
using System.Reflection;
using _veltavo.org.util.Cache;
using Xunit;

namespace RenraVia.Tests.Part001
{
	public class CacheTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so every test gets its own folder, and
		/// Dispose deletes it.
		/// </summary>
		readonly string dir = Path.Combine(Path.GetTempPath(), "part001-" + Guid.NewGuid().ToString("N"));
		readonly string file;

		public CacheTests()
		{
			Directory.CreateDirectory(dir);
			file = Path.Combine(dir, "cache.dbs");
		}

		public void Dispose()
		{
			Directory.Delete(dir, true);
		}

		[Fact]
		public void StoredEntrySurvivesReopen()
		{
			Cache cache = new Cache(file);
			cache["http://a.example/"] = new HRefEntry("one", "two");
			cache.close();

			cache = new Cache(file);
			Assert.Equal("one", cache["http://a.example/"].Data);
			// A null field keeps the stored one.
			cache["http://a.example/"] = new HRefEntry(null, "three");
			cache.close();

			cache = new Cache(file);
			HRefEntry entry = cache["http://a.example/"];
			Assert.Equal("one", entry.Data);
			Assert.Equal("three", entry.Data2);
			Assert.Null(cache["http://b.example/"]);
			cache.close();
		}

		[Fact]
		public void ExpiredEntryIsNotReturned()
		{
			HRefEntry entry = new HRefEntry("old", "");
			// Moves the entry's private expiry one second into the past, so it is already expired
			// when stored.
			typeof(HRefEntry).GetField("_expire", BindingFlags.NonPublic | BindingFlags.Instance)
				.SetValue(entry, DateTime.Now.AddSeconds(-1).Ticks);
			Cache cache = new Cache(file);
			cache["http://old.example/"] = entry;
			Assert.Null(cache["http://old.example/"]);
			// Storing it anew makes it live again.
			cache["http://old.example/"] = new HRefEntry("new", "");
			Assert.Equal("new", cache["http://old.example/"].Data);
			cache.close();
		}

		[Fact]
		public void UnreadableFileIsReplaced()
		{
			// Text that is no cache at all: the constructor is expected to start an empty cache
			// over it rather than throw.
			File.WriteAllText(file, "not a cache");
			Cache cache = new Cache(file);
			cache["http://a.example/"] = new HRefEntry("one", "");
			Assert.Equal("one", cache["http://a.example/"].Data);
			cache.close();
		}
	}
}
