/*
 * Wraps one Outlook MailItem as the program's Message. The constructor reads body, HTML body,
 * size, headers, subject, sender, recipients and received time through a Redemption SafeMailItem
 * around the item. Given any other object, it only writes a body that names the wrong type.
 * display, MoveMessage, UnRead and CopyTo then act on the held item, and MoveMessage swaps in the
 * moved item and the new parent. Failures are logged instead of thrown, except thread aborts in
 * the constructor.
 */
namespace _veltavo.org.messaging.OutlookGlue
{
	using System;
	using System.Runtime.InteropServices;
	
	using Outlook=Microsoft.Office.Interop.Outlook; 
	
	/// <summary>
	/// Summary description for MessageProxy.
	/// </summary>
	/// 
	public class MessageProxy : _veltavo.org.messaging.Message 
	{
		/// <summary>
		/// Stays null when the constructor was given something other than a MailItem, and display,
		/// UnRead and CopyTo all dereference it without a check.
		/// </summary>
		private Outlook.MailItem _mailItem;

		[DllImport("User32.dll")]
		static public extern int  MessageBox(int h, string m, string c, int type);

		public void msg(string message)
		{
			_veltavo.org.util.Logger.log(message);
		}
		
		public Outlook.MailItem OutlookMailItem
		{
			get
			{
				return _mailItem;
			}
		}

		public MessageProxy(object messageObject, Folder parent) : base(parent)
		{
			if(messageObject is Outlook.MailItem)
			{
				try
				{
					_mailItem = (Outlook.MailItem)messageObject;
					
					Redemption.SafeMailItem  redMessage = new Redemption.SafeMailItemClass();
					redMessage.Item = _mailItem;
					// The HTML body is used only when Body is still null after the plain-text
					// attempt, and then it fills both the plain and the HTML fields.
					setBody(redMessage.Body);
					if(Body == null)
					{
						string body = redMessage.HTMLBody;
						if(body != null)
						{
							setBody(body); // lets not jeopardize valid .Body values if conversion from html to txt fails
							setHTMLBody(body);
						}
					}
					// retrieve Size
					int _size = -1;
					// The size read has its own try so that a failure here does not abandon the
					// rest of the initialisation; -1 stands for unknown and is never passed to
					// setSize.
					try
					{
						_size = _mailItem.Size;
						if(_size > -1)
						{
							setSize(_size);
						}
					}catch
					{
					}
					
				    // Headers are applied before the fallbacks below, so From, To, CC and BCC come
				    // from Redemption only when they are still null afterwards.
				    init(redMessage);
				    Subject = _mailItem.Subject;
				    if(From == null)
				    {
				    	From = redMessage.SenderName;
				    }
				    if(To == null)
				    {
				    	To = redMessage.To;
				    }
					if(redMessage.CC != null && this["CC"] == null)
					{
						this["CC"] = redMessage.CC;
					}
				    if(redMessage.BCC != null && this["BCC"] == null)
				    {
				    	this["BCC"] = redMessage.BCC;
				    }
				    _receivedTime = _mailItem.ReceivedTime;
				}catch(System.Threading.ThreadAbortException tae)
				{
					// Thread aborts are passed on rather than turned into the error subject below.
					throw tae;
				}
				catch(Exception ex)
				{
					// The proxy keeps whatever fields were already set and gets this marker
					// subject in place of the real one.
					this["SUBJECT"] = "Message Initialisations Error!";
					_veltavo.org.util.Logger.log("MessageInit Error", ex);
				}
			}
			else
			{
				// The runtime type name is the default, and the checks below overwrite it with a
				// shorter name; when several match, the last one wins.
				string messageTyp = messageObject.GetType().Name;
				if(messageObject is Outlook.ContactItem)
				{
					messageTyp = "ContactItem";
				}
				if(messageObject is Redemption.MessageItem)
				{
					messageTyp = "MessageItem";
				}
				if(messageObject is Outlook.PostItem)
				{
					messageTyp = "PostItem";
				}
				if(messageObject is Outlook.MeetingItem)
				{
					messageTyp = "MeetingItem";
				}
				if(messageObject is Outlook.DistListItem)
				{
					messageTyp = "DistListItem";
				}
				setBody("MessageProxy : Wrong Message Type! type=" + messageTyp);
				_veltavo.org.util.Logger.log("MessageProxy : Wrong Message Type! type=" + messageTyp);
			}
		}
		
		private void init(Redemption.SafeMailItem message)
		{
			// The numeric field id is read from the Redemption item and its text is passed to
			// setHeaders as the header source.
			setHeaders((string)message.get_Fields(8192030));
		}	
		
		// MailMessage Interface
		public override void display()
		{
			_mailItem.Display(false);
		}
		
		public override bool MoveMessage(Folder dest)
		{
			bool toReturn = true;
			try
			{
				OutlookFolder destFolder = (OutlookFolder)dest;
				// Outlook's Move returns the item in its new folder; keeping it makes later calls
				// act on the moved item. A dest that is not an OutlookFolder fails the cast and
				// ends in the catch, returning false.
				Outlook.MailItem moveItem = (Outlook.MailItem)_mailItem.Move(destFolder.getMAPIFolder());
				if(moveItem != null)
				{
					_mailItem = moveItem;
					_parent = dest;
				}
				else
				{
					_veltavo.org.util.Logger.log("MoveMessage : MailItem null");
				}
			}
			catch(Exception exc)
			{
				_veltavo.org.util.Logger.log("MessageProxy - MoveMessage Error ", exc);
				msg("MessageProxy - dest Folder=" + dest);
				msg("Message : " + Subject + " | Form:" + From);
				
				toReturn = false;
			}
			
			return toReturn;
		}
		
		public override bool UnRead
		{
			set
			{
				_unread = value;
				// The base's cached flag and the Outlook item are both updated, so the two stay in
				// step.
				_mailItem.UnRead = value;
			}
		}

		public override void CopyTo(Folder dest)
		{
			try
			{
				OutlookFolder outCopyTarget = (OutlookFolder)dest;
				// The copy is created, then moved into dest; this proxy keeps pointing at the
				// original item, and failures are only logged, with nothing returned.
				Outlook.MailItem copyItem = (Outlook.MailItem)_mailItem.Copy();
				copyItem.Move(outCopyTarget.getMAPIFolder());
			}catch(Exception exc)
			{
				msg("MessageProxy - CopyTo Error \n" + exc.Message + "\n" + exc.StackTrace);
				msg("MessageProxy - dest Folder=" + dest);
			}
		}

		
		public override string ToString()
	    {
			return "" + Parent.FullName + " : " + Subject;
	    }
	}
}
