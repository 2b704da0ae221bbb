/*
 * Stores and reads classifier training data in Microsoft SQL Server through an SQLManager, keyed
 * by a per-user ID. openDBImpl connects, checks the stored VERSION against
 * REQUIRED_DATABASE_VERSION, then registers the current Windows user, whose ID scopes user
 * properties, token queries, learning and message hashes. query turns the token matrix into XML
 * with TokenToXML, sends it in one call and hands each returned count row, matched by index, to
 * calculateClassifyerPropability; learnBatch sends the same XML tagged G or B, and forgetBatch
 * reuses it with a negated count. On failure, query and learnBatch reopen a broken or closed
 * connection, then rethrow.
 */
using System;
using _veltavo.org.util;
using System.IO;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Xml;
using System.Text;

using renraVia.org.JMController.analysing;
using renraVia.org.JMController.classifying;

namespace renraVia.org.JMController.database
{
	/// <summary>
	/// Implements a RenraVia database to save its data.
	/// </summary>
	public class SQLDatabase : JCDatabase
	{
		#region Fields
		/// <summary>
		/// The version implemented from this Database is compatible.
		/// </summary>
		public override Version DATABASE_VERSION { get{ return new Version(4, 6, 1, 00);} }

		/// <summary>
		/// This version is the min required database version.
		/// Otherwise it is impossible to open the database file.
		/// </summary>
		public static Version REQUIRED_DATABASE_VERSION { get { return new Version(4, 6, 1, 00);} }

		/// <summary>
		/// This is the minimal required version of the database script to run with these database implementation.
		/// </summary>
		public static Version REQUIRED_DATABASE_SCRIPT_VERSION { get { return new Version(4, 5, 1);} }

		public const String	TYPENAME					= "MICROSOFT SQL SERVER";
		
		/// <summary>
		/// Key under which the creation script path is kept in Properties.
		/// </summary>
		public static	String	MSSQL_create_file = "MSSQL_create_file";
		#endregion

		#region Members
		/// <summary>
		/// Owns the SQL connection; every database call goes through it, and its connection object
		/// is the lock used by query, TokenCount and the version read.
		/// </summary>
		SQLManager			_manager;

		/// <summary>
		/// Stays -1 until registerUser stores the ID from GetNewUser; registerUser throws on a
		/// negative ID.
		/// </summary>
		private int	_userID = -1;
		/// <summary>
		/// Owner value passed instead of _userID for system-wide properties such as VERSION, so
		/// they stay apart from per-user ones.
		/// </summary>
		private static int DB_SYSTEM = -777;
		#endregion

		#region Constructors
		/// <summary>
		/// Creates a new MS SQL database to read and save data.
		/// </summary>
		/// <param name="MSSQL_create_file">The file name of the MS SQL database creation script.</param>
		public SQLDatabase(String MSSQL_create_file)
		{
			// The parameter hides the static field of the same name, so the class-qualified name
			// picks the key; createNewDatabaseImp reads the path back from here.
			Properties[SQLDatabase.MSSQL_create_file]						= MSSQL_create_file;

			_manager = new SQLManager();

			saveFileDialog1.DefaultExt = "*.jcMSSQL_db";
			saveFileDialog1.Filter = "\"MS SQL Database\"|*.jcMSSQL_db";
			openFileDialog1.DefaultExt = "*.jcMSSQL_db";
			openFileDialog1.Filter = "\"MS SQL Database\"|*.jcMSSQL_db";
		}
		#endregion

		#region Methods
		protected internal override ConnectionInfo showChangeDialog(ConnectionInfo config)
		{
			// Edits a clone and returns it; the caller reads State to tell OK from Abort.
			ConnectionInfo dbc = config.Clone();

			String userName = null;
			String password = null;
			String instance = null;
			bool WinNTAuth	= true;

			userName	= dbc["uid"];
			// A stored password that fails to decrypt becomes an empty string, so the dialog still
			// opens.
			try
			{
				if(dbc["pwd"] != null)
				{ 
					password	= SQLManager.TheCypher.SimpleDecrypt(dbc["pwd"]); 
				}
			}
			catch { password = ""; }
			instance	= dbc.Instance;
			// Windows authentication is assumed when no flag is stored.
			if(dbc["WinNTAuthentication"] != null) 
			{
				WinNTAuth = Boolean.Parse(dbc["WinNTAuthentication"]);
			}

			SQLOpenDialog dlg		= new SQLOpenDialog(instance, userName, password, WinNTAuth);

			DialogResult result		= dlg.ShowDialog();

			if(result == DialogResult.Abort)
			{
				dbc.State		= OpeningState.Abort;
				return dbc;
			}
			
			dbc.Instance			= dlg.ServerInstance;
			
			// With SQL authentication the user name and encrypted password are stored; with
			// Windows authentication only the flag changes, and any uid and pwd entries remain in
			// the clone.
			if(dlg.UseSQLAuthentication)
			{
				dbc["uid"]				= dlg.UserName;
				dbc["pwd"]				= SQLManager.TheCypher.SimpleEncrypt(dlg.Password);
				dbc["WinNTAuthentication"]	= "false";
			}
			else
			{
				dbc["WinNTAuthentication"]	= "true";
			}

			dbc.State				= OpeningState.OK;
			return dbc;
		}

		protected internal override JCConnectionState openDBImpl(ConnectionInfo config)
		{
			String dnName					= config.Instance;
			StoppWatch.START();
			Logger.log("SQL.open: DB: " + dnName);

			if (dnName == null || dnName.Length == 0) 
			{
				dnName = Environment.MachineName;

				JCDatabase.log("SQLDatabase using MachineName [" + dnName + "] because given dnName is empty!");
			}

			try 
			{
				Logger.log("SQL_DB :" + config);
				JCConnectionState result = _manager.OpenDB(config);
				// _DBConfig is set here only while it is still null; DatabaseInstance and
				// deleteTrainingData read it.
				if(_DBConfig == null) { _DBConfig = config; }
				if (result == JCConnectionState.OK)
				{					
					// A reachable database whose VERSION is missing or older than required is
					// reported Outdated, and no user is registered.
					if(!IsDatabaseValid)
					{
						Logger.log("SQLDB Database is invalid");
						return JCConnectionState.Outdated;
					}
					
					// Gives _userID and the message counters their values before any user-scoped
					// call.
					registerUser();
				}				
				Logger.log("JunkMessagesController.open: _manager.OpenDB STAGE: " + config.ToString());

				return result;
			} 
			catch(Exception re)
			{
				JCDatabase.log("SQL.openDB:" + re.Message);
				// Records the failing config so later reads of _DBConfig still have a target to
				// describe.
				_DBConfig = config;
				throw re;
			}
		}
				
		/// <summary>
		/// Base registration runs first, then GetNewUser supplies the ID, and InitCounters loads
		/// this user's message count into _messageCount.
		/// </summary>
		public override void registerUser(String userName, Object data)
		{
			base.registerUser(userName, data);
			_userID	= _manager.GetNewUser(userName);
			if(_userID < 0) throw new Exception("SQLDatabase : No user! uid=" + _userID);

			_messageCount			= _manager.InitCounters(_userID);
			Logger.log("SQL RenraVia User "+userName+" has been granted. (uid="+_userID+")");
		}
		private void registerUser()
		{
			// Name is domain and user joined by a dot, e.g. domain WORK and user user1 give
			// "WORK.user1".
			String nameOfUser			= Environment.UserDomainName + "." + Environment.UserName;
			registerUser(nameOfUser, null);
		}

		/// <summary>
		/// The same key can hold one value under DB_SYSTEM and another per user.
		/// </summary>
		public override String GetSystemPropery(String key)
		{
			return _manager.GetProperty(key, DB_SYSTEM);
		}

		public override String GetPropery(String key)
		{
			return _manager.GetProperty(key, _userID);
		}


		public override void SetSystemProperty(String key, String avalue)
		{
			_manager.SetProperty(key, avalue, DB_SYSTEM);
		}
			
		public override void SetProperty(String key, String avalue)
		{
			_manager.SetProperty(key, avalue, _userID);
		}

		public override bool IsDatabaseValid
		{
			get
			{
				String ver = OPEN_DATABASE_VERSION;
				if(ver == null) 	return false;

				Version verDB = new Version(ver);
				if(verDB < REQUIRED_DATABASE_VERSION) return false;

				return true;
			}
		}

		public override String OPEN_DATABASE_VERSION
		{
			get
			{
				// Locking the connection object keeps this read from interleaving with a query on
				// the same connection.
				lock(_manager.sqlConnection)
				{ 
					return _manager.GetProperty("VERSION", DB_SYSTEM); 
				}
			}
		}

		public override String DatabaseDispalName
		{
			get
			{
				return "Microsoft SQL Server";
			}
		}

		public override String DatabaseInstance
		{
			get
			{
				// Example: SQL authentication with instance "SRV" and uid "reader" gives
				// "SRV(reader)"; with Windows authentication or no uid, just "SRV". Boolean.Parse
				// throws on a flag that is not true or false.
				if(_DBConfig["WinNTAuthentication"] != null)
				{
					if(Boolean.Parse(_DBConfig["WinNTAuthentication"]) == false)
					{
						String uid = _DBConfig["uid"];
						if(uid != null)
						{
							return _DBConfig.Instance + "(" + uid + ")";
						}
					}
				}
				return _DBConfig.Instance;
			}
		}

		public override int TokenCount
		{
			get{
				lock(_manager.sqlConnection)
				{ 
					return _manager.AllTokens(_userID); 
				}
			}
		}

		public override int SingleTokens
		{
			get { return -1; }
		}

		public override int DoubleTokens
		{
			get { return -1; }
		}
		#endregion

		#region Query
		public override ClassifyerMatrix 
			query(ClassifyerMatrix theTokens, bool calculateAll)
		{
			// An empty matrix returns at once, with no round trip to the server.
			if(theTokens.Count == 0) return theTokens;

			// With calculateAll false only tokens not yet calculated are sent, each keeping its
			// matrix position in the "i" attribute so returned rows map back.
			String theXMLBuffer		= TokenToXML(theTokens, calculateAll);
			SqlDataReader reader	= null;

			try
			{
				lock(_manager.sqlConnection)
				{
					reader			= _manager.XMLQuery(_userID, theXMLBuffer);
					if(reader != null)
					{
						int index	= 0;
						TokenCount counter	= null;

						while(reader.Read())
						{
							// Columns are read by position: 0 is the matrix index, 1 and 2 are
							// good and bad counts, 3 is compared with the token's IdentifyerName.
							int ordinal					= reader.GetInt32(0);
							String CLASS				= reader.GetString(3);							
							String ID					= reader.GetString(4);

							classifyer classifyeMemory	= theTokens[ordinal];
							// A mismatch is only logged, and that token still gets its counts; a
							// null token is logged and skipped.
							if( classifyeMemory == null || 
								classifyeMemory.IdentifyerName.Equals(CLASS) == false)
							{
								Logger.log("QueryEx " + index + " of " + theTokens.Count + " storage=" + CLASS + " query=" + classifyeMemory);
							}

							if(classifyeMemory != null)
							{
								Object goodD	= reader[1];
								Object badD		= reader[2];
								// A token the server has no counts for gets zero, e.g. good 5 and
								// bad null give new TokenCount(0, 5), bad first.
								if(goodD is DBNull) goodD = 0;
								if(badD is DBNull)	badD  = 0;

								// The unboxing cast needs both columns to arrive as 32-bit
								// integers.
								counter	= new TokenCount((int)badD, (int)goodD);
								// index counts rows read, so rows beyond the token count are
								// logged instead of calculated.
								if(index < theTokens.Count)
								{								
									int bias = reader.GetInt32(5);
									// The base class combines these counts with the token to
									// compute its probability; theTokens is returned afterwards.
									classifyer classifyed	= calculateClassifyerPropability(counter, classifyeMemory);
								}
								else
								{
									Logger.log("SQLQueryEX index exeedes expect" + index + " count=" + theTokens.Count);
								}
							}
							index++;
						} // while 
						reader.Close();
					} // SQLReader
				} // LOCK
			}
			catch(Exception ex)
			{
				Logger.log("SQL QueryEx", ex);
				Logger.log("data=" + theXMLBuffer.Length + " " + theXMLBuffer);
				// Re-Open the SQL Connection
				if(_manager.sqlConnection.State == ConnectionState.Broken)
				{
					Logger.log("SQL BROKEN : REOPEN");
					_manager.sqlConnection.Close();
					_manager.sqlConnection.Open();
				}
				else if(_manager.sqlConnection.State == ConnectionState.Closed)
				{
					Logger.log("SQL CLOSE : OPEN");
					_manager.sqlConnection.Open();
				}
				throw ex;
			} 
			finally
			{
				// Closes the reader when the loop left early through an exception.
				if(reader != null && !reader.IsClosed) reader.Close();
			}

			return theTokens;	
		}

		/// <summary>
		/// Does nothing; each learnBatch call reaches the server through its own XMLLearn call.
		/// </summary>
		public override void Commit()
		{									
		}

		#endregion Query

		#region Learn
		/// <summary>
		/// Builds ROOT with one Token element per selected token, e.g. the token at position 2
		/// counted 3 times gives i="2" and NB="3". The count enumerator must visit tokens in matrix
		/// order; a token differing from theTokens[index] throws.
		/// </summary>
		private String TokenToXML(ClassifyerMatrix theTokens, bool allTokens)
		{
			StringBuilder	theXMLBuffer	= new StringBuilder();
				
			try
			{
				StringWriter stringWriter			= new StringWriter(theXMLBuffer);
				XmlTextWriter xmlWriter				= new XmlTextWriter(stringWriter);
							
				// Written straight to the StringWriter before the XmlTextWriter emits anything;
				// WriteStartDocument is never called, so the writer adds no declaration of its
				// own.
				stringWriter.Write(@"<?xml version=""1.0"" encoding=""iso-8859-1"" ?>");
				xmlWriter.WriteStartElement("ROOT");

				// infos aufschreiben
				int index = 0;
				IDictionaryEnumerator enu			= theTokens.GetClassifyerCountEnumerator();
				while(enu.MoveNext())
				{			
					classifyer key	= (classifyer)(enu.Key);
					if(allTokens || key.IsCalculated == false)
					{
						int value		= (int)(enu.Value);
						classifyer toCheck	= theTokens[index];

						if(!toCheck.Equals(key)) throw new Exception("BAD ClassifyerMatrix imp");

						xmlWriter.WriteStartElement("Token");
						xmlWriter.WriteAttributeString("i",  XmlConvert.ToString(index));
						xmlWriter.WriteAttributeString("P",  key.Category);
						xmlWriter.WriteAttributeString("ID", key.IdentifyerName);
						xmlWriter.WriteAttributeString("NB", XmlConvert.ToString(value));
						xmlWriter.WriteEndElement();
					}
					// index advances for skipped tokens too, so "i" always equals the token's
					// position in the matrix.
					index++;
				}
				xmlWriter.WriteEndElement();
				// Flush pushes buffered writer output into the StringBuilder before ToString reads
				// it.
				xmlWriter.Flush();
			}
			catch(Exception ex)
			{
				Logger.log("Error SQLDatabase TokenToXML", ex);
				throw ex;
			}
			
			return theXMLBuffer.ToString();		
		}

		/// <summary>
		/// Always sends every token; G or B follows _learningMood, and with Unknown or Idle nothing
		/// is sent.
		/// </summary>
		public override void learnBatch(ClassifyerMatrix theTokens, int numAppearence)
		{
			String theXMLBuffer	= TokenToXML(theTokens, true);
			
			try
			{
				if(mood.Good == _learningMood)
				{
					_manager.XMLLearn(_userID, theXMLBuffer, numAppearence, "G");
				}
				else if(mood.Bad == _learningMood)
				{
					_manager.XMLLearn(_userID, theXMLBuffer, numAppearence, "B");
				}
			}
			catch(Exception ex)
			{
				Logger.log("SQL Learn", ex);
				Logger.log("data=" + theXMLBuffer.Length + " " + theXMLBuffer);
				// Re-Open the SQL Connection
				if(_manager.sqlConnection.State == ConnectionState.Broken)
				{
					Logger.log("SQL BROKEN : REOPEN");
					_manager.sqlConnection.Close();
					_manager.sqlConnection.Open();
				}
				else if(_manager.sqlConnection.State == ConnectionState.Closed)
				{
					Logger.log("SQL CLOSE : OPEN");
					_manager.sqlConnection.Open();
				}
				throw ex;
			}
		}
									
		public override void forgetBatch(ClassifyerMatrix theTokens, int numAppearence)
		{
			// Example: forgetting a message learned with count 1 sends -1 under the current
			// learning mood.
			learnBatch(theTokens, -numAppearence);
		}
		#endregion Learn

		#region Known Messages
		public override mood IsMessageKnown(_veltavo.org.messaging.Message message)
		{
			// Lookup key is the message's SHA-1 string from GetSHA1, scoped to this user.
			return _manager.IsMessageRegistred(_userID, message.GetSHA1());
		}

		public override void RegisterMessageHash(String messageHash, mood type, TokenizerType tokenizerType)
		{
			// The mood is stored as its integer value.
			_manager.RegisterMessageHash(_userID, messageHash, (int)type, tokenizerType);
		}

		public override void UnRegisterMessageHash(String messageHash)
		{
			_manager.UnRegisterMessageHash(_userID, messageHash);
		}
		#endregion

		#region Newdatabase
		/// <summary>
		/// Backup is not available for MS SQL Server; a notice is shown instead.
		/// </summary>
		public override void backupDatabase()
		{
			MessageBox.Show("Backup for MSSQL not implemented yet.");
		}

		public override void restoreDatabase()
		{
			MessageBox.Show("Restore for MSSQL not implemented yet.");
		}

		/// <summary>
		/// Erasing runs createNewDatabase while a busy form is shown; the form is closed even when
		/// creation throws.
		/// </summary>
		public override bool deleteTrainingData()
		{				
			bool result = false;
			try
			{
				_veltavo.org.forms.BuisyForm.DisplayBuisy("Erasing user data on " + _DBConfig.Instance);
				result	= createNewDatabase();
			}
			finally
			{
				_veltavo.org.forms.BuisyForm.CloseDisplay();
			}

			return result;
		}
		/// <summary>
		/// Creates a new Database The old one will be deleted.
		/// This operation cannot be undone!
		/// </summary>
		protected override bool createNewDatabaseImp()
		{
			// Needs an open connection; otherwise returns false without touching data.
			if (_manager.sqlConnection.State	!= ConnectionState.Open) return false;
			
			// Create new Database
			bool result				= false;
			try
			{
				if (IsDatabaseValid)
				{
					result			= _manager.createNewRenraViaDatabase(Properties[MSSQL_create_file]);
				}
				else
				{
					result			= _manager.createNewRenraViaDatabase(Properties[MSSQL_create_file]);
				}

				if (result)
				{
					// Stamps VERSION with DATABASE_VERSION so IsDatabaseValid passes on later
					// opens.
					_manager.SetProperty("VERSION", DATABASE_VERSION.ToString(), DB_SYSTEM);
				}

				if (result == false) return false;
				
				// Registers the current user against the new tables before InitNewDatabaseData
				// fills them.
				registerUser();
				InitNewDatabaseData();
			}
			catch (Exception ex)
			{
				// Errors are logged and shown in a message box, then reported as false instead of
				// thrown.
				Logger.log("SQLDatabase CreateNewDatabase error!", ex);
				MessageBox.Show(ex.Message, "SQLDatabase - Cannot create new Database!");
				return false;
			}
			finally
			{
			}

			return true;
		}
		#endregion Newdatabase
			
		#region Close Methods
		/// <summary>
		/// Closes the database.
		/// </summary>
		protected internal override void close()
		{
			// Closing is left entirely to SQLManager.CloseDB.
			_manager.CloseDB();
		}
		#endregion
	}
}
