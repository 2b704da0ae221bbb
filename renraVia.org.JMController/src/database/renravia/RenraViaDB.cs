/*
 * Keeps spam-learning token counts in a Perst storage file. The root holds a meta index that maps
 * category names to slots in an array of 49 Perst indexes, plus an info index for properties, the
 * version and the message count, and a message-control index keyed by message hash. openDBImpl
 * creates the storage, initDB opens the file or builds a new root, and then the version is checked
 * and the message count loaded. query fills tokens from stored counts, while learn and forget add
 * or subtract good and bad counts according to the learning mood. close commits and clears the
 * index cache, which must not outlive the storage.
 */
using System;
using System.Collections;
using System.IO;
using Perst;
using _veltavo.org.util;
using _veltavo.org.collections;
using renraVia.org.JMController.classifying;
using renraVia.org.JMController.database;
using renraVia.org.JMController.analysing;
using System.Windows.Forms;

namespace renraVia.org.JMController.database.renravia
{
    public class RenraViaDB : JCDatabase
    {
        #region Init / Config
        public bool Hashed
        {
            get { return _hashed; }
            set { _hashed = value; }
        }

        /// <summary>
        /// Selects the key type: long hashes when true, identifier strings when false. initDB uses
        /// it to build new indexes, and lookups use it too, so it has to match the key type the
        /// file was created with.
        /// </summary>
        private bool _hashed = true;
        public const string TYPENAME = "RENRAVIA";
        /// <summary>
        /// IsDatabaseValid rejects any open file whose stored version is lower than this.
        /// </summary>
        public static System.Version NEEDED_DATABASE_VERSION = new System.Version(6,0,2,0);


       [NonSerialized]
       internal Storage storage;
       [NonSerialized]
       internal Root dbRoot;

		public override System.Version DATABASE_VERSION
		{
			get { return new System.Version(6,0,2,0); }
		}

		public RenraViaDB() : base()
        {
            // Both dialogs are limited to .jcdb files.
            saveFileDialog1.DefaultExt = "*.jcdb";
            saveFileDialog1.Filter = "\"RenraVia Database\"|*.jcdb";

	        openFileDialog1.DefaultExt = "*.jcdb";
		    openFileDialog1.Filter = "\"RenraVia Database\"|*.jcdb";
        }
        #endregion

        #region database registration
        /// <summary>
        /// register, create, user
        /// </summary>
        /// <param name="userName">username</param>
        /// <param name="data">if type=corpdb then data must be "localhost/corpDB_Name".</param>
        public override void registerUser(string userName, object data)
        {
            base.registerUser(userName, data);
            // After base registration the database is reopened at "<instance>/<userName>".
            this.openDB(new renraVia.org.JMController.ConnectionInfo(TYPENAME, this._DBConfig.Instance + "/" + userName));
        }
        #endregion


        #region Index cache
        /// <summary>
        /// Maps a category name to its Perst index. close clears it, because the indexes belong to
        /// the storage being closed.
        /// </summary>
        Hashtable indexCache = new Hashtable();

        private Perst.Index getIndex(String name)
        {
            // make sure the root has been loaded 
            dbRoot = (Root)storage.Root;

            Perst.Index index = (Perst.Index)indexCache[name];

            if (index != null) return index;
            // An unknown category name gets the next free slot, equal to the current meta count,
            // and the entry is committed at once. For example, with 3 categories registered the
            // new one gets slot 3.
            MetaIndexRecord o = (MetaIndexRecord)dbRoot.indicesMeta[name];
            int pos = 0;
            if (o != null)
            {
                pos = o.ix;
            }
            else
                if (o == null)
            {
                // indices has maxIndices + 1 = 49 entries, so maxIndex is 48.
                int maxIndex = dbRoot.indices.Length - 1;
                int size = dbRoot.indicesMeta.Size();

                if (size < maxIndex)
                {
                    pos = size;
                    dbRoot.indicesMeta.Put(new MetaIndexRecord(pos, name));
                    storage.Commit();
                }
                else
                {
                    // Once 48 names are registered, each further name shares slot 48 and is not
                    // recorded in the meta index. TokenCount, which sums only recorded slots,
                    // therefore never counts it.
                    pos = maxIndex;

                    Logger.log(
                        "RenraViaDatabase Reached end of Indexes for [" +
                        name + "] uses " + maxIndex + " Index : max=" +
                        maxIndex + " size=" + size); 
                }
            }
            index = dbRoot.indices[pos];
            // The overflow slot is cached too, so the log line appears once per name until close.
            indexCache[name] = index;

            return index;
        }
        #endregion
        #region database stuff

        private bool initDB(String dbName)
        {
            bool initMode = false;
            try
            {
                Logger.log("RenraViaDB : Working Set=" + Environment.WorkingSet);

                // Opens the file, or creates it if missing, with the 48 MB page pool.
                this.storage.Open(dbName, pagePoolSize);
                dbRoot = (Root)storage.Root;

                // A null root means the file is new, so the whole structure is built and committed
                // here.
                if (dbRoot == null)
                {
                    dbRoot = new Root();

                    // [x,5] & ["name"] meta indices
                    dbRoot.indicesMeta = storage.CreateFieldIndex(typeof(MetaIndexRecord), "name", true);

                    // infos
                    dbRoot.dbInfo = storage.CreateIndex(typeof(String), true);

                    InfoRecordPersistent info = new InfoRecordPersistent();
                    info.info = DATABASE_VERSION.ToString();
                    info.infoLong = "RenraVia database created at " + DateTime.Now;
                    // The version stored here is what OPEN_DATABASE_VERSION later reads back for
                    // IsDatabaseValid.
                    dbRoot.dbInfo.Put(new Key(KEY_DBVERSION), info);

                    // message control
                    dbRoot.dbMessageControl = storage.CreateIndex(typeof(String), true);

                    // the Indices
                    dbRoot.indices = new Perst.Index[maxIndices + 1];

                    // Creates all 49 slot indexes up front; getIndex only assigns names to them.
                    for (int i = 0; i < maxIndices + 1; i++)
                    {
                        

                        if (_hashed)
                        {
                            dbRoot.indices[i] = storage.CreateIndex(typeof(long), true);
                        }
                        else
                        {
                            dbRoot.indices[i] = storage.CreateIndex(typeof(String), true);
                        }
                    }
                    storage.Root = dbRoot;
                    storage.Commit();
                    initMode = true;
                }
                // initMode ends up true for new and existing files alike, so initDB either returns
                // true or throws.
                initMode = true;
            }
            catch (Exception ex)
            {
                Logger.log("RenraViaDB.openDB:", ex);
                // Closes the half-opened storage before rethrowing. A failure while closing is
                // only logged, so the original exception still reaches the caller.
                try
                {
                    if (storage.IsOpened())
                        storage.Close();
                }
                catch (Exception e)
                {
                    log("RenraViaDB.openDB:" + e.Message);
                }
                throw ex;
            }
            return initMode;
        }
        #endregion

        #region database properties

        /// <summary>
        /// Reserved keys in the info index, distinct from keys passed to SetProperty.
        /// </summary>
        protected internal static string MESSAGE_COUNT = "***MESSAGE!COUNT***";
        protected internal static string KEY_DBVERSION = "***VERSION***";


        public override bool IsDatabaseValid
        {
            get
            {
                if (OPEN_DATABASE_VERSION == null)
                    return false;
                else
                    if ( new System.Version(OPEN_DATABASE_VERSION) < NEEDED_DATABASE_VERSION)
                    return false;
                return true;
            }

        }


        public override string GetSystemPropery(string key)
        {
            return GetPropery(key);
        }

        public override string GetPropery(string key)
        {
            // A key that is absent from the index gives null here.
            InfoRecordPersistent il = (InfoRecordPersistent)dbRoot.dbInfo[key];
            if (il == null)
                return null;
            if (il.info == null)
                return null;
            return il.info;
        }

        public override void SetSystemProperty(string key, string avalue)
        {
            SetProperty(key, avalue);
        }


        public override void SetProperty(string key, String avalue)
        {
            // A new record is Put into the index. An existing one is changed in place and marked
            // with Modify. Neither case commits; the change is saved on the next Commit or close.
            InfoRecordPersistent il = (InfoRecordPersistent)dbRoot.dbInfo[key];
            if (il == null)
            {
                il = new InfoRecordPersistent();
                il.info = avalue;
                dbRoot.dbInfo.Put(new Key(key), il);
            }
            else
            {
                il.info = avalue;
                il.Modify();
            }
        }


       
        /// <summary>
        /// 48 * 1024 * 1024 = 50,331,648 bytes of page pool.
        /// </summary>
        internal static int pagePoolSize = 48 * 1024 * 1024;
        /// <summary>
        /// initDB allocates maxIndices + 1 slots, and getIndex uses the last one for names that
        /// overflow.
        /// </summary>
        internal static int maxIndices = 48;


        public override String OPEN_DATABASE_VERSION
        {
            get
            {
                if (dbRoot == null)
                    return null;
                // Any exception while reaching the info index is reported as no version.
                try
                {
                    if (dbRoot.dbInfo == null)
                        return null;
                }
                catch
                {
                    return null;
                }
                InfoRecordPersistent ir = (InfoRecordPersistent)dbRoot.dbInfo[KEY_DBVERSION];
                if (ir == null)
                    return null;
                if (ir.info == null)
                    return null;
                return ir.info;
            }
        }
		#region database display
		public override String DatabaseDispalName
		{
			get { return "RenraVia"; }
		}

		public override String DatabaseInstance
		{
			get { return _DBConfig.Instance; }
		}
		#endregion
        #endregion


		#region jcdatabase INTERFACE
		#region gui interaction


		#region token count
		public override int TokenCount
		{
			get
			{
				if (dbRoot == null || dbRoot.indices == null)
					return -1;

				int tokens = 0;

				// Sums the entry counts of every slot listed in the meta index.
				foreach (MetaIndexRecord mir in dbRoot.indicesMeta) {
					Index index = dbRoot.indices[mir.ix];
					tokens += index.Count;
				}

				return tokens;
			}
		}

		public override int SingleTokens
		{
			get
			{
				if (dbRoot == null)
					return -1;

				// SingleTokens and DoubleTokens both return the same total; slots are not split by
				// token level.
				return TokenCount;
				
			}

		}

		public override int DoubleTokens
		{
			get
			{
				if (dbRoot == null)
					return -1;

				return TokenCount;
			}
		}
		#endregion


		/// <summary>
		/// do nothing - calculate is made before notify
		/// </summary>
		public override void doForget()
		{
			base.doForget();
		}

		public override void learned()
		{
			base.learned();
		}
        #endregion

		#region message control stuff
		public override mood IsMessageKnown(_veltavo.org.messaging.Message message)
		{
			// Message-control records are keyed by the message's SHA1, and a missing record means
			// Unknown.
			ControlMessage messageControlm = (ControlMessage)dbRoot.dbMessageControl[message.GetSHA1()];
			if (messageControlm == null)
				return mood.Unknown;
			else
				return messageControlm.Type;
		}

		public override void RegisterMessageHash(String messageHash, mood type, renraVia.org.JMController.analysing.TokenizerType tokenizerType)
		{
			ControlMessage controlMessage = new ControlMessage(type, tokenizerType);
			this.dbRoot.dbMessageControl.Put(new Key(messageHash), controlMessage);
		}

		public override void UnRegisterMessageHash(String messageHash)
        {
            this.dbRoot.dbMessageControl.Remove(messageHash);

        }
		#endregion


        /// <summary>
        /// A read-only count lookup that gives null for an unseen token. getIndex may still
        /// register and commit a new category name.
        /// </summary>
        TokenCount getClassifyer(classifyer token)
        {
            Perst.Index index = this.getIndex(token.Category);

            if (_hashed)
            {
                return (TokenCount)index[token.GetHash64()];
            }
            else
                return (TokenCount)index[token.IdentifyerName];
        }
        /// <summary>
        /// Counts newly created records since the last periodic commit.
        /// </summary>
        int updatedRecords = 0;
        TokenCount requestClassifyer(classifyer token)
        {
            TokenCount tokenCount = null;
            try
            {
                Perst.Index index = this.getIndex(token.Category);
                
                if (_hashed)
                {
                    tokenCount = (TokenCount)index[token.GetHash64()];
                }
                else
                {
                    tokenCount = (TokenCount)index[token.IdentifyerName];
                }
                if (tokenCount == null)
                {
    
                    tokenCount = new TokenCount();
                    if (_hashed)
                    {
                        index[token.GetHash64()] = tokenCount;
                    }
                    else
					{
                        index[token.IdentifyerName] = tokenCount;
					}
                    updatedRecords++;
                    // Every 100,000th new record triggers a commit and resets the counter.
                    if (updatedRecords % 100000 == 0)
                    {
                        this.Commit(); 
                        updatedRecords=0;
                    }
                    
                }
                return tokenCount;
            }
            catch (Perst.StorageError e)
            {
                Logger.log("RenraViaDB: Error storing " + token + " into database", e);
            }
            return tokenCount;
        }

        public override void Commit()
        {
            this.storage.Commit();
        }


        #region query, learn
        public override ClassifyerMatrix query(ClassifyerMatrix theTokens, bool calculateAll)
        {

            // Locks on the instance, the same lock learn and forget take, so a query does not
            // interleave with count updates.
            lock (this)
            {
				IDictionaryEnumerator tokens = theTokens.GetClassifyerCountEnumerator();                                   
	                                   
                while (tokens.MoveNext())
                {
                    classifyer token = (classifyer)tokens.Key;
					// Tokens already calculated are skipped unless calculateAll is set.
					if (calculateAll || !token.IsCalculated )
					{
						TokenCount tokenCount = this.getClassifyer(token);
						calculateClassifyerPropability(tokenCount, token);
					}
                }
                return theTokens;
            }
        }

        public override void learnBatch(ClassifyerMatrix theTokens, int numAppearence)
        {
            IDictionaryEnumerator tokens = theTokens.GetClassifyerCountEnumerator();
            while (tokens.MoveNext())
            {
                classifyer token = (classifyer)tokens.Key;
                // The learned amount is the occurrence count times the multiplier. For example, a
                // token seen 3 times with numAppearence 2 adds 6.
                int numAppearences = (int)tokens.Value * numAppearence;
				this.learn( token, numAppearences);
			}
        }

        public override void forgetBatch(ClassifyerMatrix theTokens, int numAppearence)
        {
            IDictionaryEnumerator tokens = theTokens.GetClassifyerCountEnumerator();
            while (tokens.MoveNext())
            {
                classifyer token = (classifyer)tokens.Key;
                int numAppearences = (int)tokens.Value * numAppearence;
				this.forget(token, numAppearences);
            }

        }

        private void learn(classifyer token, int numAppearence)
        {
            // The learning mood must be set first. Idle throws, only Good and Bad change counts,
            // and any other mood leaves them unchanged.
            if (_learningMood == mood.Idle)
            {
                throw new Exception("Not in learning mode");
            }

            lock (this)
            {
                TokenCount tokenCount = null;
                try
                {
                    // requestClassifyer creates a stored record for a token not seen before.
                    tokenCount = this.requestClassifyer(token);
                    if (mood.Good == _learningMood)
                    {
                        tokenCount.GoodPLUS(numAppearence);
                    }
                    else if (mood.Bad == _learningMood)
                    {
                        tokenCount.BadPLUS(numAppearence);
                    }
                }
                catch (Exception ex)
                {
                    Logger.log("Error : RenraViaDB - learn : toke = " + token.Name + " | " + token, ex);
                }
            }
        }

		private void forget(classifyer token, int numAppearence)
		{
			if (_learningMood == mood.Idle)
			{
				throw new Exception("Not in learning mode");
			}

			lock (this)
			{
				// forget also goes through requestClassifyer, so an unknown token gets a new
				// record before the subtraction. Unlike learn, exceptions here reach the caller.
				TokenCount tokenCount = this.requestClassifyer(token);
				if (mood.Good == _learningMood)
				{
					tokenCount.GoodMINUS(numAppearence);
				}
				else if (mood.Bad == _learningMood)
				{
					tokenCount.BadMINUS(numAppearence);
				}

			}
		}
		#endregion


        #region database import/export
        public override void backupDatabase()
        {
            // Closing commits and releases the file before it is copied, and the database is
            // reopened afterwards whether or not the copy succeeded.
            this.close();
            try
            {
                saveFileDialog1.Title = "Backup RenraVia database";
                // Suggests a backup name in the database's directory, made from "jcBackup" and the
                // current file time.
                string dbName = this.getPathOnly(this._DBConfig.Instance) + "\\jcBackup" + DateTime.Now.ToFileTime() + ".jcdb";
                saveFileDialog1.FileName = dbName;
                saveFileDialog1.CheckFileExists = false;
                if (DialogResult.OK == saveFileDialog1.ShowDialog())
                {
                    // The third argument true overwrites an existing file at the chosen path.
                    System.IO.File.Copy(this._DBConfig.Instance, saveFileDialog1.FileName, true);
                }
            }
            catch (Exception ex)
            {
                Logger.log("Copy Database ", ex);
            }
            this.openDB(this._DBConfig);
        }

        public override void restoreDatabase()
        {
            this.close();

            try
            {
                openFileDialog1.Title = "Restore RenraVia database";
                string dbName = this.getPathOnly(this._DBConfig.Instance) + "\\jcBackup" + DateTime.Now.ToFileTime() + ".jcdb";
                openFileDialog1.FileName = dbName;
                openFileDialog1.CheckFileExists = false;
                if (DialogResult.OK == openFileDialog1.ShowDialog())
                {
                    // The chosen file overwrites the database file, and the reopen below loads it.
                    System.IO.File.Copy(openFileDialog1.FileName, this._DBConfig.Instance, true);
                }
            }
            catch (Exception ex)
            {
                Logger.log("Copy Database ", ex);
            }
            this.openDB(this._DBConfig);
        }

        #endregion

		#region Clear Training Data/createNewDatabase
		#region clear training data
		public override bool deleteTrainingData()
		{
			return this.createNewDatabase();
		}

		protected override bool createNewDatabaseImp()
		{
			// Close, delete and reopen leave an empty file, so initDB builds a fresh root before
			// the base class's InitNewDatabaseData runs.
			this.close();
			this.deleteDatabase(this._DBConfig.Instance);
			JCConnectionState check = this.openDB(this._DBConfig);
			this.InitNewDatabaseData();
			return (check == JCConnectionState.OK);
		}
		#endregion
		#endregion
		#endregion


		#region internal db methodes
		protected internal override ConnectionInfo showChangeDialog(ConnectionInfo config)
		{
			// Works on a clone, so a cancelled dialog leaves the caller's config untouched and
			// returns the clone marked Abort.
			ConnectionInfo info = config.Clone();
			this.openFileDialog1.Title = "Open RenraVia database";
			this.openFileDialog1.FileName = info.Instance;
			openFileDialog1.CheckFileExists = false;
			DialogResult dr = openFileDialog1.ShowDialog();
			if (dr == DialogResult.Cancel)
			{
				info.State = OpeningState.Abort;
				return info;
			}
			info.Instance = openFileDialog1.FileName;
			return info;
		}


		/// <summary>
		/// Conncect database
		/// </summary>
		protected internal override JCConnectionState openDBImpl(ConnectionInfo config)
		{
			// Closes any previously open storage, committing it, before a new storage object
			// replaces it.
			close();
			StoppWatch.START();
			storage = StorageFactory.Instance.CreateStorage();

			try
			{
				if (initDB(config.Instance))
				{
					// An outdated file is reported while its storage stays open.
					if (!IsDatabaseValid)
						return JCConnectionState.Outdated;

					// load message count
					_messageCount =  (TokenCount)dbRoot.dbInfo[MESSAGE_COUNT];
					if (_messageCount == null)
					{
						_messageCount = new TokenCount();
						dbRoot.dbInfo.Put(new Key(MESSAGE_COUNT),_messageCount);
						storage.Commit();
					}

					return JCConnectionState.OK;
				}

			}
			catch (Exception ex)
			{
				Logger.log("RenraViaDB init error!", ex);
				close();
				throw ex;
			}

			JCDatabase.log("DB loaded :"+ this.ToString()+ " in " + StoppWatch.STOP());

			return JCConnectionState.CanNotConnect;
		}

		private void deleteDatabase(String dbName)
		{
			if (System.IO.File.Exists(dbName))
			{
				System.IO.File.Delete(dbName);
			}
		}

		protected internal override void close()
		{
			// Only open storage is committed and closed. The fields are then nulled and the index
			// cache cleared, so getIndex cannot hand out indexes of the closed storage.
			if ((this.storage != null) && this.storage.IsOpened())
			{
				this.storage.Commit();
				this.storage.Close();
				this.storage = null;
				this.dbRoot = null;
				this.indexCache.Clear();
			}
		}

		public void exportXML(StreamWriter writer)
		{
			this.storage.ExportXML(writer);
		}
        #endregion
    }
}
