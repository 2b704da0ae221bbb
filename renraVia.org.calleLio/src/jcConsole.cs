/*
 * Acts as the central facade between the mail session, the junk classifier controller, its
 * database connection, settings, block lists, statistics and the windows. The constructor applies
 * the tokenizer settings, opens the database, hands the block lists to the classifier, runs the
 * startup check and then triggers the first scan for new messages. The session is suspended while
 * the database is opened and while a training runs, and it is resumed once that work completes.
 * Classification actions first ask the command processor for a message's current class, then
 * update statistics, the block lists and the command processor, committing now or in a later
 * batch.
 */
using System;
using System.Collections;
using renraVia.org.JMController.database;
using System.Collections.Specialized;
using System.Windows.Forms;
using _veltavo.org.messaging;
using _veltavo.org.util;
using _veltavo.org.forms;
using renraVia.org.JMController;
using renraVia.org.JMController.blockList;
using renraVia.org.calleLio.factory;
using renraVia.org.calleLio.messaging;
using renraVia.org.calleLio.settings;
using renraVia.org.calleLio.UI;
using renraVia.org.calleLio.UI.ConfigWizard;
using renraVia.org.calleLio.UI.Training;

namespace renraVia.org.calleLio
{
	public class jcConsole
	{
		private JCConnection _connection;
        private JunkMessagesController _jmc;
        private MessageProcessor _NewMessagesManager;
		private _veltavo.org.messaging.Session _Session;
		private SettingManager _SettingManager;
		private BlockListManager _blockListManager;
		private CommandProcessor _commandProcessor;
		private StatisticManager _stm;
		private UIManager _UIManager;
		/// <summary>
		/// Set only by learnAI. IsAItraining is true only after learnAI has run, so the code that
		/// activates this window when IsAItraining is true always finds it set.
		/// </summary>
		private LearnProgress _learnProgress;
		/// <summary>
		/// Null until the first training; IsAItraining returns false while it is null.
		/// </summary>
		private TrainingProcessor _trainProcessor;

		public jcConsole(JCConnection connection,_veltavo.org.messaging.Session session, JunkMessagesController anAI, MessageProcessor nmm, 
							SettingManager sm,BlockListManager blockListManager, CommandProcessor commandProcessor, StatisticManager stm)
		{
			this._connection = connection;
			this._jmc = anAI;
			this._NewMessagesManager = nmm;
			this._Session = session;
			this._SettingManager = sm;
			this._blockListManager = blockListManager;
			this._commandProcessor = commandProcessor;
			this._stm = stm;
            // The tokenizer flags are applied before the database is opened, and the block list is
            // handed over only afterwards.
            refreshAIProperties();
			installerCheck();

			// The result is passed to startUpCheck, which reports a database that could not be
			// opened.
			bool open = openDB();
			anAI.setBlockList(this._blockListManager);

			this._UIManager = new UIManager(this,nmm);
			startUpCheck(open); 
            // Runs whether or not the database opened.
            _Session.scanForNewMessages();
		}
        
		#region DATABASE METHODS
		private bool openDB()
		{
			return openDB(null,false);
		}
		private bool openDB(String newdbtype, bool changeDB)
		{
			// On a failed open this method returns false without reaching Resume, so the session
			// stays suspended.
			_Session.Suspend();
			renraVia.org.JMController.ConnectionInfo connectionInfo = null;

			String dbs = null;
			if(changeDB)
			{
				// Reads the stored string for the chosen type: for newdbtype "RENRAVIA" the key is
				// DATABASE_STRING + "_RENRAVIA".
				dbs = this.Properties.AsString(UserProperties.DATABASE_STRING + "_" + newdbtype.ToUpper());
			}
			else
			{
				dbs = this.Properties.AsString(UserProperties.DATABASE_STRING);
			}

			
			if(dbs!=null)
			{
				connectionInfo = new renraVia.org.JMController.ConnectionInfo(dbs);
			}
			// Falls back to a fresh ConnectionInfo when there is no stored string or it lacks a
			// type or instance. Only "RENRAVIA" gets its instance from the TOKENDB application
			// data; every other type gets an empty instance. From openDB() the type is null.
			if((connectionInfo == null)||(connectionInfo.Type == null)||(connectionInfo.Instance == null))
			{
				//for first installation or new Instantion
                String instance = null;

				if("RENRAVIA".Equals(newdbtype))
				{
					instance = jcFactory.ApplicationData["TOKENDB"];
				}
				else
				{
					instance = "";
				}
				connectionInfo = new renraVia.org.JMController.ConnectionInfo(newdbtype,instance);
				
			}

			bool ok = false;
			try
			{
				ok = _connection.open(connectionInfo,false,changeDB);
			}
			catch(System.Exception)
			{
				// The exception leaves ok false, so the method returns false.
				MessageBox.Show("Invalid Registry values for Database Type! Using defaults.");
			}

			if(ok)
			{
				renraVia.org.JMController.ConnectionInfo info = _connection.ConfigInfo;

				if(info!=null)
				{
					// The string is stored under the plain key, which the next startup reads, and
					// under the per-type key, which a later switch back to this type reads.
					this.Properties.setProperty(UserProperties.DATABASE_STRING,info.ConfigString);
					this.Properties.setProperty(UserProperties.DATABASE_STRING+"_"+info.Type,info.ConfigString);
				}
				// Statistics are opened and scanning resumed only after a successful open.
				_stm.open();
				_Session.Resume();

				return true;
			}
			else
				return false;
        }

        #region datdabase actions

		/// <summary>
		/// Rebuilds only after the user answers Yes and returns the connection's result; any other
		/// answer returns false.
		/// </summary>
		public bool createNewDatabase()
		{
			if(MessageBox.Show("Do you really want to rebuild the database? This will DESTROY all data!","RenraVia Database",
				                 MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					return _connection.createNewDatabase();
				}
			return false;
		}
		/// <summary>
		/// Returns the chosen type only when the dialog ends with OK and that database opens;
		/// otherwise it returns null.
		/// </summary>
		public String changeDatabaseDialog()
		{					
			OpenDatabaseUI odui = new OpenDatabaseUI();
			DialogResult res = odui.ShowDialog();

			if(res == DialogResult.OK)
			{
				if(openDB(odui.Selection, true))
					return odui.Selection;
			}
			return null;
		}

		public void backupDatabase()
		{
			_connection.backupDatabase();
		}

		#endregion
        #endregion
        #region private details
        /// <summary>
        /// Runs in the constructor and again after the settings dialog ends with OK. Later
        /// assignments win, so UseDoubleTokens ends up with the Tokenizer_biGram application
        /// setting. UseFeatures is switched on in every case.
        /// </summary>
        private void refreshAIProperties()
        {
            _jmc.UseDoubleTokens = this.Properties.AsBool(UserProperties.AI_USE_DoubleTokens);
            _jmc.UseTokenDegenerator = this.Properties.AsBool(UserProperties.AI_USE_UseTokenDegenerator);
			_jmc.UseDoubleTokens = renraVia.org.calleLio.Properties.Settings.Default.Tokenizer_biGram;
			_jmc.UseBNR = renraVia.org.calleLio.Properties.Settings.Default.TokenizerTokeType_BNR; 
			_jmc.UseFeatures = true;
            Logger.log("JunkMessagesController Inteligence : Analyzer Settings :" + _jmc.AnalyzerSettings);
        }

		private void installerCheck()
		{
		}
		/// <summary>
		/// Collects problems into one text and three flags: juok marks any problem, and the wizard
		/// receives !okm and !ok.
		/// </summary>
		private void startUpCheck(bool open)
		{
			String check = "";
			bool juok = true;
			bool ok = true;
			bool okm = true;

			if(open)
			{
				if(!_connection.IsDatabaseValid)
				{ 
					// All flags are cleared before the rebuild is tried, so the wizard is shown
					// even when createNewDatabase succeeds.
					ok = false;
					okm = false;
					juok = false;
					check += "- Junk Chief Database is Invalid or an old unsuported Format.\n";
					if(!_connection.createNewDatabase())
					{
						ok = false;
						juok = false;
						check +="- No open RenraVia database!\n";
					}
				}
			}
			else
			{
				ok = false;
				okm = false;
				juok = false;

				check +="- No open RenraVia database!\n";
			}
			// The training and junk folder checks, and the wizard carrying the collected text, run
			// only when the local machine is marked installed; otherwise the full configuration
			// wizard opens and the database messages are not shown.
			if(_SettingManager.LocalMaschineProperties.AsBool(UserProperties.IsINSTALLED))
			{
				// Both counts must be low to count as undertrained: 3 good and 0 junk is flagged,
				// while 10 good and 0 junk passes.
				if((_jmc.GoodMessagesCount<5)
					&& (_jmc.JunkMessagesCount < 2))
				{
					ok = false;
					juok = false;
					// "Not trained" needs both counts at zero; any other low pair reads "not
					// sufficient trained".
					if((_jmc.GoodMessagesCount<1)
						&& (_jmc.JunkMessagesCount < 1))
					{
						check +="- Junk Chief is not trained!\n";
					}
					else
					{
						check +="- Junk Chief is not sufficient trained!\n";
					}
					
				}
				if (_SettingManager.Current[Settings.SPAM].GetActiveFolders().Count < 1)
				{
					okm = false;
					juok = false;
					check +="- No Junk folder is specified!\n";
				}
				if(!juok)
				{
					check += "\nGo next Step to correct settings.\n";
					ConfigWizard cw = new ConfigWizard(this,"Invalid Configuration", check, !okm, !ok);
					
					// If the modal dialog throws, the same wizard is shown modeless instead.
					try
					{
						cw.ShowDialog();
						
					}
					catch(Exception e)
					{
						Logger.log("Show Learning",e);
						cw.Show();	
					}
				}
				
			}
			else
			{
				showCongigWizard();
			}
		}
		#endregion

		#region security details
		public Session getSession()
		{
			return _Session;
		}
		#endregion
		#region Inbox Details
		public CommandProcessor getInboxManager()
		{
			return _commandProcessor;
		}
		#endregion

		#region STATUS/UTIL METHODS
		#region InboxManager
		public StatisticManager StatisticManager
		{
			get
			{
				return _stm;
			}
		}
		#endregion

		/// <summary>
		/// Built fresh on each read under a lock on this object. TOKENS is "-1" and DATABASEVERSION
		/// is "None" while the controller is closed.
		/// </summary>
		public StringDictionary AI_Info
		{
			get
			{
				lock(this)
				{
					StringDictionary result = new StringDictionary();
					if(_jmc.IsOpen)
					{
						result.Add("TOKENS", "" + _jmc.TokenCount);
					}
					else
					{
						result.Add("TOKENS", "-1");
					}
					result.Add("SINGLETOKENS", "" + _jmc.SingleTokens);
					result.Add("DOUBLETOKENS", "" + _jmc.DoubleTokens);
					result.Add("GOODMESSAGES", "" + _jmc.GoodMessagesCount);
					result.Add("JUNKMESSAGES", "" + _jmc.JunkMessagesCount);
                    // Formatted as state followed by the count in brackets.
                    result.Add("FEATURES", "" + _jmc.FeatuteState + "(" + _jmc.FeaturesCount + ")");

					result.Add("DBTYPE", "" + _jmc.DatabaseDispalName);
					result.Add("DBPATH", "" + _jmc.DatabaseInstance);
					
					if(_jmc.IsOpen)
					{
						result.Add("DATABASEVERSION", "" + _connection.OPEN_DATABASEVERSION 
															+ " (" + _connection.DATABASEVERSION+ ")");
					}
					else
					{
						result.Add("DATABASEVERSION", "None");
					}
					result.Add("DBVERSION", "" + _connection.DATABASEVERSION);
					result.Add("OPENDBVERSION", "" + _connection.OPEN_DATABASEVERSION);

					// The creation and database-property entries are added only when the
					// connection returns a value, so readers must allow them to be absent.
					String creationDate = _connection.GetGlobalProperty("CREATION");
					if(creationDate!=null)
					{
						result.Add("CREATION", creationDate);
					}
					String creationVersion = _connection.GetGlobalProperty("CREATIONBY");
					if(creationVersion!=null)
					{
						result.Add("CREATIONBY", creationVersion);
					}

					String doubletokens = _connection.GetProperty("USE_DOUBLETOKEN");
					if(doubletokens!=null)
					{
						result.Add("USE_DOUBLETOKEN", doubletokens);
					}

                    String features = _connection.GetProperty("USE_FEATURES");
                    if (features != null)
                    {
                        result.Add("USE_FEATURES", features);
                    }
					return result;
				}
			}
		}
		#endregion

		#region FOLDER SETTING METHODS
		public Settings FolderSettings
		{
			get
			{
                return _SettingManager.Current;
			}
		}

		/// <summary>
		/// Replaces the current settings and saves them immediately.
		/// </summary>
		public void setNewSetting(Settings newSettings)
		{
            _SettingManager.Current = newSettings;
            _SettingManager.saveSettings();
		}
		#endregion

		#region PROPERTIES
		public UserProperties Properties
		{
            get { return _SettingManager.Properties; }
		}

		public UserProperties PropertiesLocalMachine
		{
            get { return _SettingManager.LocalMaschineProperties; }
        }
		#endregion

		#region PRVIVATE AI/MTA/ReClassification METHODS

		#region NEW/Special MESSAGE PROCESSING
		public void processAsNewMessages(System.Collections.IList messagesList)
		{
			_NewMessagesManager.processAsNewMessages(messagesList);
		}
		#endregion
		#endregion

		#region AI Methodes
		public void learnAI(bool fromScratch, bool modal)
		{
			if(fromScratch && !IsAItraining)
			{
				// Training from scratch is abandoned if the old training data cannot be deleted.
				// While a training runs, its data is left alone.
				if(!_connection.deleteTrainingData())
					return;
			}
			// While a training runs, this only brings its progress window forward, and the
			// fromScratch and modal arguments have no effect.
			if(IsAItraining)
			{
				_learnProgress.Activate();
			}
			else
			{
				// Scanning stays suspended during training. The finish handler resumes it however
				// the training ends.
				this._Session.Suspend();
                // Good folders feed the GOOD active folders and bad folders the BAD ones, both
                // read from the current settings when training starts.
                this._trainProcessor = new TrainingProcessor(_SettingManager.Current[Settings.GOOD].GetActiveFolders(),
                                                             _SettingManager.Current[Settings.BAD].GetActiveFolders(), this._jmc);
				// The finish handler is attached before start so that a finish raised early is not
				// missed.
				this._trainProcessor.OnHasFinished+=new OnFinish(_trainProcessor_OnHasFinished);
				
				this._learnProgress = new LearnProgress(this._trainProcessor);
				this._trainProcessor.start();
				if(modal)
				{
					try
					{
						// If the modal display throws, the progress window is shown modeless
						// instead.
						_learnProgress.ShowDialog();
					}
					catch(Exception e)
					{
						Logger.log("Lean Progress",e);
						_learnProgress.Show();
					}
				}
				else
				{
					_learnProgress.Show();
				}
			}
		}
		private void _trainProcessor_OnHasFinished(FinishType type)
		{
			try
			{
				// Early return still runs the finally block, so the session resumes after any
				// finish type.
				if(type!= FinishType.Normal)
					return;
				// Statistics are reset and a training snapshot is taken only after a normal
				// finish.
				_stm.Reset();
				_stm.MakeTrainingSnapShot();

				if(this.Properties.AsBool(UserProperties.TRAINOPT_SYNCOUTLOOK))
				{
					BuisyForm.DisplayBuisy("Synchronizing Contacts ...");
					// -- Contact Sync
					_blockListManager.White.updateItemsUsingProvider();
					_blockListManager.White.persist();
				}

				if(this.Properties.AsBool(UserProperties.TRAINOPT_MAKEBACKUP))
				{
					BuisyForm.DisplayBuisy("Backup Database ...");
					_connection.backupDatabase();
				}
			}
			catch(Exception e)
			{
				// The busy display is closed before the error box; finally closes it again.
				BuisyForm.CloseDisplay();
				MessageBox.Show(e.Message);
			}
			finally
			{
				BuisyForm.CloseDisplay();
				_Session.Resume();
			}
		}
		
		public bool IsAItraining
		{
            get 
            { 
                if(_trainProcessor==null)
                    return false;
                return _trainProcessor.IsRunning;
            }
		}

		public String AIStatusText
		{
			get
			{ 
				double value = _jmc.AIStatus;
				// Comparisons are strict: 0.9 gives "Senior", 0.5 gives "Novice" and 0.15 gives
				// "Untrained".
				if(value > 0.99)
				{
					return "Chief!";
				}
				if(value > 0.9)
				{
					return "Officer";
				}
				if(value > 0.8)
				{
					return "Senior";
				}
				if(value > 0.7)
				{
					return "Worker";
				}
				if(value > 0.5)
				{
					return "Junior";
				}
				if(value > 0.15)
				{
					return "Novice";
				}
				return "Untrained";

			}
		}
		public JunkMessagesController AI
		{
			get
			{				
				return _jmc;
			}
						
		}

		public double AIStatus
		{
			get
			{
				return _jmc.AIStatus;
			}
		}
		public AIProofProcessor createProofProcessor()
		{
			// Clears the block list on the shared controller so proofs use message content only.
			// It is set again when the proof has finished.
			_jmc.setBlockList(null);
            AIProofProcessor aipp = new AIProofProcessor(_SettingManager.Current[Settings.GOOD].GetActiveFolders(),
                                                         _SettingManager.Current[Settings.BAD].GetActiveFolders(), this, _jmc);
			aipp.OnHasFinished+=new OnFinish(_proofProcessor_OnHasFinished);
			return aipp;
		}
		/// <summary>
		/// Restores the block lists whatever the finish type.
		/// </summary>
		private void _proofProcessor_OnHasFinished(FinishType type)
		{
			_jmc.setBlockList(_blockListManager);
		}
		#endregion

		#region UIManager
		public void showFeatureConsole()
		{
			FeatureClassifyerForm fcf = new FeatureClassifyerForm(_jmc);
			fcf.Show();
		}
		public void showTestConsole()
		{
			AITestConsole atc = new AITestConsole(this);
			atc.Show();
		}
		public void showInboxExplorer()
		{
			_UIManager.showInboxExplorer();
		}
		public void checkNewVersion()
		{
			_UIManager.checkNewVersion();
		}

		#endregion
		#region MAIL TRANSFER TRIGGER
		public void CheckNewMessages()
		{
			this._Session.scanForNewMessages();
		}
		/// <summary>
		/// Runs the selection scan on a new thread; each selected message reaches selectionFeedBack
		/// through the session callback.
		/// </summary>
		public void rescanSelectedMessages()
		{
			System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(startScanning));
			t.Start();
		}

		private void startScanning()
		{
			this._Session.getSelected(new _veltavo.org.messaging.Session.SelectionFeedback(selectionFeedBack));
		}

		private void selectionFeedBack(_veltavo.org.messaging.Message aMessage)
		{
			// Each message is processed with "Selection" as its source label.
			_NewMessagesManager.processNewMessage("Selection",aMessage);
		}
		#endregion
		#region ABOUT AI
		public void showAnalysisFromSelectedMessages()
		{
			BuisyForm.DisplayBuisy("Analysing ...");
			// An exception ends the loop quietly, and the busy display is closed in every case.
			try
			{
				_veltavo.org.messaging.Message message;		
				foreach(object currentItem in _Session.getSelected())
				{
					message = (_veltavo.org.messaging.Message)currentItem;
					showAnalysisFor(message);
				}
			}
			catch
			{
			}
			finally
			{
				BuisyForm.CloseDisplay();
			}
		}

		public void showAnalysisFor(_veltavo.org.messaging.Message aMessage)
		{
			ClassifyerForm cdf = new ClassifyerForm();
			// Classifies with the FULL method and shows the result in a modeless form.
			ClassifiedMessage erg = _jmc.classifyMessage(aMessage, ClassifyMethod.FULL);
			cdf.updateMessage(erg);

			cdf.Show();
		}

		public void showMessage(_veltavo.org.messaging.Message aMessage)
		{
			aMessage.display();
		}
		#endregion

		#region about jc UI
		/// <summary>
		/// During a training only the progress window is brought forward; otherwise the learn
		/// wizard opens modally.
		/// </summary>
		public void showLeranWizard()
		{
			if(IsAItraining)
			{
				_learnProgress.Activate();
			}
			else
			{
				LearnWizard lw = new LearnWizard(this);
				lw.ShowDialog();
				lw.Activate();
				lw.BringToFront();
			}
		}
		public void showCongigWizard()
		{
			if(IsAItraining)
			{
				_learnProgress.Activate();
			}
			else
			{
				ConfigWizard cw = new ConfigWizard(this);
				// If the modal display throws, the same wizard is shown modeless; failures in
				// Activate and BringToFront are only logged.
				try
				{
					cw.ShowDialog();
					
				}
				catch(Exception e)
				{
					Logger.log("jcConsole:",e);
					cw.Show();	
				}
				try
				{
					cw.Activate();
					cw.BringToFront();
				}
				catch(Exception e)
				{
					Logger.log("jcConsole:",e);
				}
			}
		}
		public void showDatabaseInfo()
		{
			new DBInfo(this).ShowDialog();
		}
		public void showAbout()
		{
			new About(this).ShowDialog();
		}
		public void ShowStatistics()
		{
			new StatistsicInfo(this).ShowDialog();
		}
		public void ResetStatistics()
		{
			_stm.Reset();
		}
		#endregion

		#region SETTING UI
		public void showSettings()
		{
			SettingForm sf = new SettingForm(_SettingManager.Current,_blockListManager.White,_blockListManager.Black);
			sf.setFacade(this);
			DialogResult dr = sf.ShowDialog();
			// Only OK saves the settings, reapplies the tokenizer flags and takes over both edited
			// lists.
			if(dr== DialogResult.OK)
			{
                _SettingManager.Current = sf.getSettings();
                _SettingManager.saveSettings();
                refreshAIProperties();
                _blockListManager.White = sf.getWhiteList();
                _blockListManager.Black = sf.getBlackList();
			}
		}

		#endregion

		#region FOLDER UI
		public _veltavo.org.messaging.Folder PickFolder()
		{
			return _Session.pick();
		}
		#endregion

		#region DISPOSE
		/// <summary>
		/// Closes statistics, the UI manager and the connection before the session; only the
		/// session is checked for null.
		/// </summary>
		public void Dispose()
		{
			this._stm.close();
			this._UIManager.close();
			this._connection.Close();
			if(_Session!=null)
			{
				_Session.Dispose();
			}
		}
		#endregion

		#region Message Processing
		/// <summary>
		/// Acts only on messages classed as PossibleJunk, Junk or Uncertain. With commit false the caller
		/// batches changes and calls CommitAll later.
		/// </summary>
		public void TreasAsGood(_veltavo.org.messaging.Message aMessage, bool commit)
		{
			MessageClass clas = _commandProcessor.getActualMessageClass(aMessage);
			if((clas == MessageClass.PossibleJunk)
                ||(clas == MessageClass.Junk)
				|| (clas == MessageClass.Uncertain))
			{
				// "ASK" prompts for the sender, "ADD" adds it without asking, and any other value
				// leaves the contacts unchanged.
				string rcc = this._SettingManager.Properties.AsString(UserProperties.ADDRECOVERCONTACT);
				if("ASK".Equals(rcc))
				{
					String address = aMessage.FromAdress;
					// The busy display is closed before the question box opens.
					BuisyForm.CloseDisplay();
					if(MessageBox.Show("Do you want to add the adress from ["+address+"] to your trusted Contact List ? ",
						"RenraVia Contacts",MessageBoxButtons.YesNo) == DialogResult.Yes)
					{
						rcc = "ADD";
					}
				}
				if("ADD".Equals(rcc))
				{
					AddContact(aMessage);
				}
				this._stm.RecoverFromSpam(aMessage);
				this._commandProcessor.recoverMessage(aMessage);
				if(commit)
					this._commandProcessor.commit();
			}
		}
		public void DeleteAsSpam(_veltavo.org.messaging.Message aMessage, bool commit)
		{
			MessageClass clas = _commandProcessor.getActualMessageClass(aMessage);
			// Acts only on messages classed as Good, PossibleJunk or Uncertain; messages already classed
			// as Junk are left alone.
			if((clas == MessageClass.Good)
				||(clas == MessageClass.PossibleJunk)
				|| (clas == MessageClass.Uncertain))
			{
				// A sender found on the white list can be removed on request before the message is
				// deleted.
				if(this._blockListManager.White.isEnlisted(aMessage))
				{
					String address = aMessage.FromAdress;
					BuisyForm.CloseDisplay();
					if(MessageBox.Show("The Message you are deleting is from ["+address+"]! Do you want to remove ["
						+address+"] from your Contact List ? ",
						"RenraVia Contacts",MessageBoxButtons.YesNo) == DialogResult.Yes)
					{
						RemoveContact(aMessage);
					}
				}
				// Statistics are updated before the command processor deletes the message.
				this._stm.DeleteAsSpam(aMessage);
				this._commandProcessor.deleteMessage(aMessage);
				if(commit)
					this._commandProcessor.commit();
			}
		}

		/// <summary>
		/// Adding a trusted contact also removes the sender from the black list, so after this call
		/// the address is on the white list only. Block lists are reclassified twice: once here and
		/// once in RemoveBlocked.
		/// </summary>
		public void AddContact(_veltavo.org.messaging.Message aMessage)
		{
			_blockListManager.White.AddContact(aMessage.FromAdress);
			_blockListManager.White.persist();
			_commandProcessor.ReClassifyBlockLists(aMessage);

			RemoveBlocked(aMessage);
		}
		public void RemoveContact(_veltavo.org.messaging.Message aMessage)
		{
			_blockListManager.White.DeleteContact(aMessage.FromAdress);
			_blockListManager.White.persist();
			_commandProcessor.ReClassifyBlockLists(aMessage);
		}
		/// <summary>
		/// The mirror of AddContact: the sender is put on the black list and removed from the white
		/// list, leaving the address on the black list only.
		/// </summary>
		public void AddBlocked(_veltavo.org.messaging.Message aMessage)
		{
			this._blockListManager.Black.AddContact(aMessage.FromAdress);
			this._blockListManager.Black.persist();
			RemoveContact(aMessage);
			_commandProcessor.ReClassifyBlockLists(aMessage);
		}
		public void RemoveBlocked(_veltavo.org.messaging.Message aMessage)
		{
			_blockListManager.Black.DeleteContact(aMessage.FromAdress);
			_blockListManager.Black.persist();
			_commandProcessor.ReClassifyBlockLists(aMessage);
		}
		/// <summary>
		/// Applies changes queued by TreasAsGood or DeleteAsSpam calls made with commit false.
		/// </summary>
		public void CommitAll()
		{
			_commandProcessor.commit();
		}
		#endregion

	}
}
