/*
 * Keeps per-folder scan state in a Perst-persisted ExtraFolderInfoRecord and wraps an Outlook
 * folder as the program's Folder. scanForNewMessages starts from LastMessageScan, goes back seven
 * days, restricts the items to mail not yet marked in Mileage, wraps each as a MessageProxy and
 * reports it to the feedback delegate, then marks and saves each item and advances the stored
 * time. hasChanged compares Outlook's unread count with the stored one. The folder is also its own
 * enumerator, with one shared cursor over its items.
 */
namespace _veltavo.org.messaging.OutlookGlue
{
	using System;
	using System.Collections;
	using System.Diagnostics;
	
	using Outlook=Microsoft.Office.Interop.Outlook;
	using _veltavo.org.util;
	
	
	
	/// <summary>
	/// Summary description for OutlookFolder.
	/// </summary>
	/// 
	public class ExtraFolderInfoRecord : Perst.Persistent
	{
		/// <summary>
		/// -1 differs from any real unread count, so the first hasChanged check on a new record
		/// reports a change.
		/// </summary>
		private int _lastUnreadCount = -1;
		/// <summary>
		/// NO_DATE marks a folder that has never been scanned.
		/// </summary>
		private DateTime _LastMessagesScan = OutlookFolder.NO_DATE;
		
		public DateTime LastMessagesScan
		{
			get
			{
				return _LastMessagesScan;
			}
			set
			{
				_LastMessagesScan = value;
				// Modify marks the record for Perst to write on the next commit; it runs on every
				// set, even when the value is unchanged.
				Modify();
			}
		}
		
		public int LastUnreadCount
		{
			get
			{
				return _lastUnreadCount;
			}
			set
			{
				_lastUnreadCount = value;
				Modify();
			}
		}
		
		public ExtraFolderInfoRecord()
		{
		}
	}
	
	[Serializable]
	public class OutlookFolder : Folder, IEnumerator
	{
		/// <summary>
		/// The live Outlook folder and enumeration state are excluded from serialization; only the
		/// name fields, record and session time remain.
		/// </summary>
		[NonSerialized]
		protected Outlook.MAPIFolder _folder;
		[NonSerialized]
		protected Message _current;
		[NonSerialized]
		protected int _currentIndex;
		[NonSerialized]
		protected int maxItems;
		[NonSerialized]
		protected bool _hasChanged;
		
		/// <summary>
		/// DateTime with zero ticks, the smallest DateTime, used as "no date".
		/// </summary>
		public static DateTime NO_DATE = new DateTime(0);
		
		private ExtraFolderInfoRecord _folderInfo;
		/// <summary>
		/// Snapshot of the stored scan time taken on the first read in which the stored time is
		/// set; scans advance the stored time but not this, so each scan in a session looks back
		/// from the same point.
		/// </summary>
		private DateTime _sessionStartFolderTime;
		
		public OutlookFolder(Outlook.MAPIFolder folder, ExtraFolderInfoRecord folderInfo) : base(folder.Name, getFullFolderPath(folder))
		{
			_folder = folder;
			_folderInfo = folderInfo;
			// Reset reads the item count, so Count is valid straight after construction.
			Reset();
		}
		
		public static string getFullFolderPath(Outlook.MAPIFolder folder)
		{
			return folder.FullFolderPath;
		}
		
		/// <summary>
		/// Gets the last received time in this folder. This date is persistent even
		/// after this application has ended.
		/// </summary>
		public DateTime LastMessageScan
		{
			get
			{
				// Only when nothing is stored and the folder has more than ten items is the
				// earliest mail's received time taken as a starting point; smaller folders keep
				// NO_DATE, so their filter covers all dates.
				if(_folderInfo.LastMessagesScan == NO_DATE)
				{
					log("OutlookFolder: LastMessageScan : " + FullName + " " + _folder.Items.Count);
					if(_folder.Items.Count > 10)
					{
						DateTime start = DateTime.Now;
						Outlook.Items items;
						items = _folder.Items;
						items.Sort("[ReceivedTime]", Outlook.OlSortOrder.olAscending);

						object first = items.GetFirst();
						// Sorted ascending, so the first MailItem found after skipping other item
						// types is the oldest mail.
						while(first != null && !(first is Outlook.MailItem))
						{
							log("LastScanMessag found none message " + first.ToString());
							first = items.GetNext();
						}
						if(first != null)
						{
							Outlook.MailItem mail = (Outlook.MailItem)first;
							// The stored value is NO_DATE in this branch, so any real received
							// time passes this test.
							if(mail.ReceivedTime > _folderInfo.LastMessagesScan)
							{
								_folderInfo.LastMessagesScan = mail.ReceivedTime;
								_sessionStartFolderTime = _folderInfo.LastMessagesScan;
								
								_hasChanged = true;
							}
							log("set lastScanTime " + FullName + " " + _folderInfo.LastMessagesScan + " sort time " + (DateTime.Now - start));
						}
						else
						{
							log("OutlookFolder: LastMessageScan : No Mail Item Found");
						}
					}
				}
				// Fixed once set; later changes to the stored time do not alter the returned
				// value.
				if(_sessionStartFolderTime == NO_DATE)
				{
					_sessionStartFolderTime = _folderInfo.LastMessagesScan;
				}
				return _sessionStartFolderTime;
			}
		}
		
		
		/// <summary>
		/// Writes the message to the log.
		/// </summary>
		/// <param name="message">The string to log.</param>
		public void log(string message)
		{
			Logger.log(message);
		}

		public Outlook.MAPIFolder getMAPIFolder()
		{
			return _folder;
		}


		private void inputBox_Validating(object sender, InputBoxValidatingArgs e)
		{
			if(e.Text.Trim().Length == 0)
			{
				e.Cancel = true;
				e.Message = "Required";
			}
		}
		
		public override IList scanForNewMessages(NewMailFeedback newMail)
		{
			DateTime lastScan = LastMessageScan;
			// Subtracting seven days from NO_DATE would fall below DateTime's range and throw,
			// hence the check. Example: a start of 10 March 14:00 gives a filter from 3 March
			// 14:00.
			if(_folderInfo.LastMessagesScan > NO_DATE)
			{
				lastScan = lastScan.Subtract(new System.TimeSpan(7, 0, 0, 0));
			}
			// The date is written in the locale's short form, the one Restrict reads; the Mileage
			// field doubles as the "already handled" flag.
			string filter = "(NOT [Mileage]=\"tmr\") AND [receivedtime] >= \"" + lastScan.ToString("g") + "\" ";

			log("scanForNewMessages :" + filter);
			Outlook.Items matchedMessages = null;
			try
			{
				DateTime start = DateTime.Now;
				// On failure matchedMessages is null and no items are processed, but the unread
				// count is still stored at the end.
				matchedMessages = _folder.Items.Restrict(filter);
				log(base.FullName + " Filter " + filter + " =" + matchedMessages.Count + " restrict time=" + (DateTime.Now - start));
			}catch(Exception exc)
			{
				log("Filter:" + filter);
				log("Scan Messages Exception \n" + exc.Message + "\n" + exc.StackTrace);
				matchedMessages = null;
			}
			ArrayList retList = new ArrayList();
			// Items are marked only after the loop over the restricted collection ends, so the
			// field the filter tests is not changed while that collection is walked.
			ArrayList processedItems = new ArrayList();
			if(matchedMessages != null)
			{
				int count = 0;
				foreach (object item in matchedMessages)
				{
					// process the messageItem
					if(item is Outlook.MailItem)
					{
						Outlook.MailItem mailItem = (Outlook.MailItem)item;
						count++;
						// Listed before the try, so a mail whose wrapping or feedback call fails
						// is still marked below and not found again by later scans.
						processedItems.Add(mailItem);
						try
						{
							log("ITEM NativeMailItem:");
							Message _veltavoComMailItem = new MessageProxy(mailItem, this);
							retList.Add(_veltavoComMailItem);
							// Each message reaches the feedback delegate as soon as it is wrapped,
							// before the list is returned.
							newMail(FullName, _veltavoComMailItem);
							log("ITEM ADDED(" + count + ") =" + mailItem.ReceivedTime + " last=" + LastMessageScan + " :" + _veltavoComMailItem.Subject + " from " + _veltavoComMailItem.From);
						} catch(Exception exc)
						{
							Logger.log("Error Scanning for new Messages", exc);
						}
					}
					else
					{
						log("Warning: Scanned Message is not MailItem: " + item.GetType());
					}
				}
			}
			else
			{
				log("scanForNewMessages - No Result for Outlook Filter");
			}

			if(matchedMessages != null)
			{
				log("Count " + matchedMessages.Count + " last:" + LastMessageScan);
			}
			matchedMessages = null; // sicherer ist sicherer

			if(processedItems != null) // set the checked state to checked
			{
				foreach(Outlook.MailItem checkMe in processedItems)
				{
					try
					{
						// The stored time moves to the newest received time among the marked
						// items; the session time and therefore LastMessageScan do not move.
						if(checkMe.ReceivedTime > _folderInfo.LastMessagesScan)
						{
							_folderInfo.LastMessagesScan = checkMe.ReceivedTime;
							
							_hasChanged = true;
						}
						// If setting or saving fails, the item stays unmarked and the next scan's
						// filter picks it up again.
						checkMe.Mileage = "tmr";
						checkMe.Save();
						log("ITEM MILEAGE SET =" + checkMe.ReceivedTime + " last=" + LastMessageScan + " :" + checkMe.Subject);
					}catch(Exception exc)
					{
						log("Unable to save Milage TMR " + exc.Message + "\n" + exc.StackTrace);
					}
				}
			}
			// Stored after the scan so hasChanged compares against the count the scan saw.
			_folderInfo.LastUnreadCount = _folder.UnReadItemCount;
			log("Count RET " + retList.Count);
			return retList;
		}
		
		public override bool hasChanged()
		{
			// Once a scan has set the flag, true is returned without asking Outlook.
			if(_hasChanged)
			{
				return true;
			}
			// notice someone else is Unread Count, sorry but we have to do this to obtain inforamation on newly arrived stuff
			if(_folder.UnReadItemCount != _folderInfo.LastUnreadCount)
			{
				log(base.FullName + " has changed " + _folder.UnReadItemCount + " " + _folderInfo.LastUnreadCount);
				// The new count is stored at once, so each change in the unread count is reported
				// only once.
				_folderInfo.LastUnreadCount = _folder.UnReadItemCount;
				return true;
			}
			return false; // not changed
		}
		
		public override int Count
		{
			get
			{
				// The item count from the last Reset, not a live count.
				return maxItems;
			}
		}
		
		public override IEnumerator GetEnumerator()
		{
			// Returns this object itself, so every enumeration shares one cursor and starting a
			// new one restarts any other in progress.
			Reset();
			return this;
		}
		
		public object Current
		{
			get
			{
				return _current;
			}
		}
		
		public bool MoveNext()
		{
			_current = null;
			// Outlook Items are indexed from 1 and Reset leaves the index at 0. Example with three
			// items: indexes 1, 2 and 3 return true; 4 returns false.
			_currentIndex++;
			
			if((maxItems > 0) && (_currentIndex <= maxItems))
			{
				try
				{
					// A non-mail item still yields a proxy with the wrong-type body; only an
					// exception leaves Current null, and MoveNext still returns true then.
					_current = new MessageProxy(_folder.Items[_currentIndex], this);
				} catch(Exception exc)
				{
					Logger.log("OutlookFolder.MoveNext" + base.FullName + "  " + exc.ToString() + "\n" + exc.ToString());
					log("maxItems =" + maxItems + "  _currentIndex=" + _currentIndex);
					_current = null;
				}
			}
			return (_currentIndex <= maxItems);
		}
		
		public void Reset()
		{
			_currentIndex = 0;
			_current = null;
			maxItems = _folder.Items.Count;
		}

		public override bool Add(string folderName)
		{
			bool ret = true;
			try
			{
				// The subfolder is created with the inbox type; a failure is logged and reported
				// as false.
				_folder.Folders.Add(folderName, Outlook.OlDefaultFolders.olFolderInbox);
			} catch(Exception exc)
			{
				log("OutlookFolder.Add" + exc.ToString() + "\n" + exc.ToString());
				ret = false;
			}
			return ret;
		}
		
		private void Folders_FolderAdd(Outlook.MAPIFolder Folder)
		{
			log("Folder " + Folder.Name + " added to " + this.Name);
		}
		
		// Events From Outlook of Sub Folders
		
		private void Items_ItemAdd(object Item)
		{
			log("ItemAdd at Folder " + this.Name);
			Outlook.MailItem mail = (Outlook.MailItem)Item;
			log("Folder " + this.Name + " add " + mail.Subject + " creation" + mail.CreationTime);
		}
		
		private void Items_ItemChange(object Item)
		{
			log("change " + Item);
		}
		
		private void Items_ItemRemove()
		{
			log("folder remove ");
		}

		private void Folders_FolderChange(Outlook.MAPIFolder Folder)
		{
			log("folder change " + Folder.Name);
		}		
	}
}
