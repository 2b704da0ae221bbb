using System;
using System.Collections.Specialized;
using renraVia.org.JMController.database.renravia;

namespace renraVia.org.JMController.database
{
	/// <summary>
	/// The one connection to the token database: opens the database of the configured type
	/// (RENRAVIA, the default, is a file; MICROSOFT SQL SERVER a server) and forwards to it.
	/// </summary>
	public class JCConnection
	{
		private JCDatabase _db;
		private ConnectionInfo _configInfo;
		private bool _isOpen;
		private StringDictionary _properties = new StringDictionary();

		public JCConnection()
		{
		}

		/// <summary>
		/// Passed to every database this connection opens, e.g. the SQL Server creation script.
		/// </summary>
		public StringDictionary Properties
		{
			get{ return _properties; }
		}

		/// <summary>
		/// Opens the database the config names. The connection dialog of the type is shown when
		/// asked for, when the database changes or when the config has no instance; cancelling
		/// it returns false. A server without the database gets a new one. An outdated database
		/// is open but not valid.
		/// </summary>
		public bool open(ConnectionInfo config, bool showDialog, bool changeDB)
		{
			lock(this)
			{
				ConnectionInfo info = config.Clone();
				if(info.Type == null || info.Type.Length == 0)
					info.Type = RenraViaDB.TYPENAME;

				JCDatabase db = _db;
				if(db == null || changeDB || !info.Type.Equals(TypeOf(db)))
					db = createDatabase(info.Type);

				if(showDialog || changeDB || info.Instance == null || info.Instance.Length == 0)
				{
					info = db.showChangeDialog(info);
					if(info.State == OpeningState.Abort)
						return false;
				}

				if(_db != null)
					Close();
				_db = db;
				JCConnectionState state = db.openDB(info);
				if(state == JCConnectionState.NotExists)
					state = db.createNewDatabase() ? JCConnectionState.OK : JCConnectionState.CanNotConnect;
				_isOpen = (state == JCConnectionState.OK || state == JCConnectionState.Outdated);
				if(_isOpen)
					_configInfo = info;
				return _isOpen;
			}
		}

		private static string TypeOf(JCDatabase db)
		{
			return (db is SQLDatabase) ? SQLDatabase.TYPENAME : RenraViaDB.TYPENAME;
		}

		private JCDatabase createDatabase(string type)
		{
			JCDatabase db;
			if(RenraViaDB.TYPENAME.Equals(type))
				db = new RenraViaDB();
			else if(SQLDatabase.TYPENAME.Equals(type))
				db = new SQLDatabase(_properties[SQLDatabase.MSSQL_create_file]);
			else
				throw new ArgumentException("Unknown database type " + type);
			foreach(string key in _properties.Keys)
			{
				db.Properties[key] = _properties[key];
			}
			return db;
		}

		internal JCDatabase Database
		{
			get{ return _db; }
		}

		public bool isOpen
		{
			get{ return _isOpen; }
		}

		public ConnectionInfo ConfigInfo
		{
			get{ return _configInfo; }
		}

		public bool IsDatabaseValid
		{
			get{ return _isOpen && _db.IsDatabaseValid; }
		}

		public bool createNewDatabase()
		{
			return _db.createNewDatabase();
		}

		public bool deleteTrainingData()
		{
			return _db.deleteTrainingData();
		}

		public void backupDatabase()
		{
			_db.backupDatabase();
		}

		public void Close()
		{
			lock(this)
			{
				if(_db != null && _isOpen)
					_db.close();
				_isOpen = false;
			}
		}

		public Version DATABASEVERSION
		{
			get{ return _db == null ? null : _db.DATABASE_VERSION; }
		}

		public string OPEN_DATABASEVERSION
		{
			get{ return _isOpen ? _db.OPEN_DATABASE_VERSION : null; }
		}

		public string GetGlobalProperty(string key)
		{
			return _db.GetSystemPropery(key);
		}

		public string GetProperty(string key)
		{
			return _db.GetPropery(key);
		}

		public void SetProperty(string key, string avalue)
		{
			_db.SetProperty(key, avalue);
		}
	}
}
