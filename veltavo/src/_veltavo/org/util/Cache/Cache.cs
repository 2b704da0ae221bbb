/*
 * Keeps string-keyed entries in a Perst database file, under a unique string index held by the
 * storage root. Reads skip expired entries and count visits. Writes insert or merge and commit
 * every 500 updates, and close commits the rest.
 */
using System;
using System.IO;
using Perst;

namespace _veltavo.org.util.Cache
{
	[Serializable]
	public class Cache
	{
	   protected internal static String MESSAGE_COUNT = "***MESSAGE!COUNT***";
		
		static internal int   pagePoolSize = 5 * 1024 * 1024;

		[NonSerialized()]
		internal Storage  db;              // database
		[NonSerialized()]
		internal CacheRoot  dbRoot;
		internal int _updateCount=0;

		public Cache(string dbName)
		{
			// Create new database
			db=StorageFactory.Instance.CreateStorage();

			// A file that cannot be opened is deleted and created anew once; a second failure
			// throws.
			if(!openDB(dbName))
			{
				deleteDatabase(dbName);
				Logger.log("Create new Cache DB");
				if(!openDB(dbName))
				{
					throw new Exception("Cache fatal error opening DB : "+ dbName);
				}
			}
		}

		public HRefEntry this[String href]
		{
			get
			{
				lock(this)
				{
					HRefEntry entry = (HRefEntry)dbRoot.dbHREFs.Get(href);
					if (entry == null) 
						return null;
					// Expiry is compared in ticks, so an entry counts as gone from the very tick
					// it expires.
					if (DateTime.Now.Ticks >= entry._expire)
						return null;
					entry.visited++;
					// Reads also advance this counter, so a commit happens only when a write
					// brings it to a multiple of 500.
					_updateCount++;
					entry.Modify();
					return entry;
				}
			}
			set
			{
				try 
				{
					lock(this)
					{
						HRefEntry stored = (HRefEntry)dbRoot.dbHREFs.Get(href);
						if(stored == null)
						{
							dbRoot.dbHREFs.Put(new Key(href),value);
							_updateCount++;
						}
						else
						{
							// A null field in value leaves the stored field unchanged. The two
							// data fields are copied and the expiry is renewed.
							stored._expire = value._expire;
							if(value._data !=null)
								stored._data =value._data;
							if(value._data2 !=null)
								stored._data2 =value._data2;

							stored.Modify();
							_updateCount++;
						}
						if((_updateCount % 500)==0)
							db.Commit();
					}
				}
				catch(Exception e)
				{
					// The exception is logged and swallowed, so the caller is not told that the
					// write failed.
					Logger.log("href="+href+" value="+value, e);
				}
			}
		}

		bool openDB(string dbName)
		{
			bool result = true;
			try
			{
				db.Open( dbName, Cache.pagePoolSize );
				dbRoot = (CacheRoot)db.Root;
				// A null root means a fresh file, so the index and root are created and committed
				// at once.
				if( dbRoot == null )
				{// Create new database
					dbRoot = new CacheRoot();
					db.SetProperty("perst.object.index.init.size",1024);
					dbRoot.dbHREFs = db.CreateIndex(typeof(String), true);
	
					db.Root = dbRoot;
					db.Commit();
				}
				
			}
			catch (Exception e)
			{
				Logger.log("Cache.openDB:"+e.Message);
				try
				{
					if(db!=null && db.IsOpened())
						db.Close();
				}
				catch (Exception e1)
				{
					Logger.log("Cache.openDB in Exception Handler:"+e1.Message);
				}
				result = false;
			}
			return result;
		}

		void deleteDatabase(string dbName)
		{
			if (File.Exists(dbName))
				File.Delete(dbName);
		}
		public void close()
		{
			if (db.IsOpened())
			{
				db.Commit();
				db.Close();
			}
		}
	}
}
