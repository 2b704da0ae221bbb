namespace _veltavo.org.messaging.OutlookGlue
{
	using System;
	using System.Collections;
	using System.Windows.Forms;
	
	using Outlook=Microsoft.Office.Interop.Outlook;
	using _veltavo.org.util;
	
	/// <summary>
	/// The mail client as a Session. Each folder's scan state (ExtraFolderInfoRecord) is kept in
	/// the folder info file under its full path, so a restart goes on where the last run stopped.
	/// </summary>
	public class OutlookSession : Session
	{
		/// <summary>
		/// Milliseconds between two looks at the inbox folders.
		/// </summary>
		public static int SCAN_INTERVAL = 15000;
		
		private Outlook.Application _application;
		private Outlook.NameSpace _nameSpace;
		private Control _invoker;
		private Perst.Storage _storage;
		private Root _root;
		private Hashtable _folders = new Hashtable();
		private IFolderManager _settings;
		private OutlookExplorer _explorer;
		private System.Threading.Timer _timer;
		private bool _suspended;
		
		/// <summary>
		/// Attaches to the mail client already running.
		/// </summary>
		public OutlookSession(string folderInfoFile) : this(new Outlook.ApplicationClass(), null, folderInfoFile)
		{
		}
		
		/// <summary>
		/// The periodic scans run on the invoker's thread (the thread creating the session), as the
		/// client's objects want; without an invoker they run on the timer's thread.
		/// </summary>
		public OutlookSession(object applicationObject, Control invoker, string folderInfoFile)
		{
			_application = (Outlook.Application)applicationObject;
			_nameSpace = _application.GetNamespace("MAPI");
			_invoker = invoker;
			if(_invoker != null)
			{
				// The handle ties the invoker to this thread.
				IntPtr handle = _invoker.Handle;
			}
			_storage = Perst.StorageFactory.Instance.CreateStorage();
			_storage.Open(folderInfoFile, 1024 * 1024);
			_root = (Root)_storage.Root;
			if(_root == null)
			{
				_root = new Root();
				_root.dbIndex = _storage.CreateIndex(typeof(string), true);
				_storage.Root = _root;
				_storage.Commit();
			}
			_timer = new System.Threading.Timer(new System.Threading.TimerCallback(timer_Tick), null, SCAN_INTERVAL, SCAN_INTERVAL);
		}
		
		public void setSettingManager(IFolderManager settings)
		{
			_settings = settings;
		}
		
		public OutlookExplorer Explorer
		{
			get
			{
				if(_explorer == null)
				{
					_explorer = new OutlookExplorer(_application.ActiveExplorer(), _settings);
				}
				return _explorer;
			}
		}
		
		public override Folder this[string fullName]
		{
			get
			{
				lock(_folders)
				{
					Folder ret = (Folder)_folders[fullName];
					if(ret == null)
					{
						Outlook.MAPIFolder folder = findFolder(_nameSpace.Folders, fullName);
						if(folder != null)
						{
							ret = getFolder(folder);
						}
					}
					return ret;
				}
			}
		}
		
		private static Outlook.MAPIFolder findFolder(Outlook.Folders folders, string fullName)
		{
			foreach(Outlook.MAPIFolder folder in folders)
			{
				string path = OutlookFolder.getFullFolderPath(folder);
				if(String.Compare(path, fullName, true) == 0)
				{
					return folder;
				}
				if(fullName.ToLower().StartsWith(path.ToLower() + "\\"))
				{
					return findFolder(folder.Folders, fullName);
				}
			}
			return null;
		}
		
		/// <summary>
		/// One OutlookFolder per path, with the folder's record from the info file.
		/// </summary>
		private OutlookFolder getFolder(Outlook.MAPIFolder folder)
		{
			string path = OutlookFolder.getFullFolderPath(folder);
			lock(_folders)
			{
				OutlookFolder ret = (OutlookFolder)_folders[path];
				if(ret == null)
				{
					ExtraFolderInfoRecord info = (ExtraFolderInfoRecord)_root.dbIndex[path];
					if(info == null)
					{
						info = new ExtraFolderInfoRecord();
						_root.dbIndex.Put(new Perst.Key(path), info);
					}
					ret = new OutlookFolder(folder, info);
					_folders[path] = ret;
				}
				return ret;
			}
		}
		
		public override Folder pick()
		{
			Outlook.MAPIFolder folder = _nameSpace.PickFolder();
			return folder == null ? null : getFolder(folder);
		}
		
		public override IList getSelected()
		{
			ArrayList ret = new ArrayList();
			Outlook.Explorer explorer = _application.ActiveExplorer();
			Folder parent = getFolder(explorer.CurrentFolder);
			foreach(object item in explorer.Selection)
			{
				ret.Add(new MessageProxy(item, parent));
			}
			return ret;
		}
		
		/// <summary>
		/// Scans every inbox folder the settings name.
		/// </summary>
		public override void scanForNewMessages()
		{
			scan(false);
		}
		
		private void scanChanged()
		{
			try
			{
				scan(true);
			}
			catch(Exception exc)
			{
				Logger.log("OutlookSession scan", exc);
			}
		}
		
		private void scan(bool changedOnly)
		{
			if(_suspended || _settings == null)
			{
				return;
			}
			lock(this)
			{
				if(!_storage.IsOpened())
				{
					return;
				}
				foreach(object inbox in _settings.getInboxFolders())
				{
					// A folder the store no longer has comes as a GhostFolder and is skipped.
					OutlookFolder folder = inbox as OutlookFolder;
					if(folder != null && (!changedOnly || folder.hasChanged()))
					{
						folder.scanForNewMessages(new NewMailFeedback(raiseNewMail));
					}
				}
				_storage.Commit();
			}
		}
		
		private void timer_Tick(object state)
		{
			if(_suspended)
			{
				return;
			}
			if(_invoker == null)
			{
				scanChanged();
				return;
			}
			try
			{
				_invoker.BeginInvoke(new MethodInvoker(scanChanged));
			}
			catch(Exception exc)
			{
				Logger.log("OutlookSession scan", exc);
			}
		}
		
		public override void Suspend()
		{
			_suspended = true;
		}
		
		public override void Resume()
		{
			_suspended = false;
		}
		
		public override IList getContactsEmails()
		{
			ArrayList ret = new ArrayList();
			foreach(object item in _nameSpace.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderContacts).Items)
			{
				Outlook.ContactItem contact = item as Outlook.ContactItem;
				if(contact != null)
				{
					foreach(string address in new string[] {contact.Email1Address, contact.Email2Address, contact.Email3Address})
					{
						if(address != null && address.Length > 0)
						{
							ret.Add(address);
						}
					}
				}
			}
			return ret;
		}
		
		public override void Dispose()
		{
			_timer.Dispose();
			lock(this)
			{
				if(_storage.IsOpened())
				{
					_storage.Commit();
					_storage.Close();
				}
			}
			if(_explorer != null)
			{
				_explorer.Dispose();
			}
		}
	}
}
