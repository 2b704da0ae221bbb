/*
 * Connects a message processor's start, update and finish events to the desktop notification UI: a
 * new-mail alert form, an inbox window and an auto-updater. The constructor subscribes to the
 * processor, builds each form, and starts an update check. When a batch starts, newMail checks for
 * updates again and raises the alert. Each classified message is then added to the alert and may
 * open the inbox, based on per-class user settings read from the console's properties on every
 * call. A static splash screen is handled apart from all of this.
 */
using System.Windows.Forms;
using renraVia.org.calleLio;
using renraVia.org.calleLio.messaging;
using _veltavo.org.util;
using renraVia.org.calleLio.update;
using renraVia.org.calleLio.settings;
using renraVia.org.calleLio.factory;
using renraVia.org.JMController;

namespace renraVia.org.calleLio.UI
{
	public class UIManager 
	{
		public delegate void CallBack();
		private jcConsole   _console;
		private NewMailAlertForm newMailForm;
		private InboxForm _inboxExplorer;
		private MessageProcessor _nmm;
		private AutoUpdate _updater;
		private static Splash splash;

		public UIManager(jcConsole console, MessageProcessor nmm)
		{
			_console = console;
			nmm.OnHasStarted += new renraVia.org.calleLio.messaging.OnStart(newMail);
			nmm.OnHasFinished +=new renraVia.org.calleLio.messaging.OnFinish(finishNewMail);
			nmm.OnHasUpdate +=new renraVia.org.calleLio.messaging.OnUpdate(updateNewMail);
			_nmm = nmm;

			newMailForm = new NewMailAlertForm(this, _console);
			newMailForm.EnabledAlert = PopupNewMailAlert;
			// Show followed by Hide creates the form's window handle while keeping it out of
			// sight.
			newMailForm.Show();
			newMailForm.Hide();
			_create_InboxForm();

			_updater = new AutoUpdate(_console);
			_updater.Show();
			_updater.Hide();
			_updater.OnUpdate += new DoOnUpdate(_updater_OnUpdate);
			checkNewVersion();
		}

		/// <summary>
		/// Reports the update info in a message box and the log, then asks the console to check for
		/// new messages.
		/// </summary>
		private void _updater_OnUpdate(UpdateInfo uinfo)
		{
			MessageBox.Show("New Update Info :" + uinfo);
			Logger.log("New Update Info :" + uinfo);
			_console.CheckNewMessages();
		}

		public void checkNewVersion()
		{
			_updater.checkForNewVersion(jcFactory.VERSION, jcFactory.ApplicationData["UPDATEINFOURL"],jcFactory.ApplicationData["UPDATEDOWNLOADNAME"], true);
		}

		

		public void newMail()
		{
			_updater.checkForNewVersion(jcFactory.VERSION, jcFactory.ApplicationData["UPDATEINFOURL"],jcFactory.ApplicationData["UPDATEDOWNLOADNAME"], false);
			// The setting is read again for each batch, so a changed preference takes effect
			// without a restart.
			newMailForm.EnabledAlert = PopupNewMailAlert;
			if (PopupNewMailAlert) 
			{
				newMailForm.ShowAlertWindow();
			}
			newMailForm.IconVisible = true;
		}

		public void updateNewMail(ClassifiedMessage aMessage) 
		{
			if (PopupNewMailAlert) 
			{
				newMailForm.AddMessage(aMessage);
			}
			checkInboxExplorerDisplaySettings(aMessage);
		}

		/// <summary>
		/// A message of any class other than these three never opens the inbox.
		/// </summary>
		private void checkInboxExplorerDisplaySettings(ClassifiedMessage aMessage)
		{
			if (aMessage.Class == MessageClass.Good)
			{
				if (OnGood)
					showInboxExplorer();
			}
			else if ( aMessage.Class == MessageClass.Uncertain)
			{
				if (OnUncertain)
					showInboxExplorer();
			}
			else if ( aMessage.Class == MessageClass.Junk)
			{
				if (OnJunk)
					showInboxExplorer();
			}
		}

		public void finishNewMail(FinishType finished)
		{
			Logger.log("UIManager - Start finishNewMail");
		}

		private bool OnGood 
		{
			get 
			{
				return _console.Properties.AsBool(UserProperties.POPUP_GOOD);
			}
		}
		private bool OnUncertain 
		{
			get 
			{
				return _console.Properties.AsBool(UserProperties.POPUP_UNCERTAIN);
			}
		}
		private bool OnJunk
		{
			get 
			{
				return _console.Properties.AsBool(UserProperties.POPUP_JUNK);
			}
			
		}
		private bool OnAll
		{
			get 
			{
				return (OnGood && OnUncertain && OnJunk);
			}
		}
		private bool PopupNewMailAlert
		{
			get 
			{
				return _console.Properties.AsBool(UserProperties.POP_NEWMAIL);
			}
		}

		/// <summary>
		/// When called from another thread, the method re-invokes itself on the form's thread, so
		/// the repeated call takes the final branch.
		/// </summary>
		public void showInboxExplorer()
		{
			// A missing form is created and shown directly, without the thread check.
			if (_inboxExplorer == null)
			{
				_create_InboxForm();
				_inboxExplorer.ShowInvoked();
			}
			else if (_inboxExplorer.InvokeRequired)
			{
				_inboxExplorer.Invoke(new CallBack(showInboxExplorer));
			} else
			{
				_inboxExplorer.Activate();
				_inboxExplorer.ShowInvoked();

			}

		}

		private void _create_InboxForm()
		{
			_inboxExplorer = new InboxForm(_nmm, _console.getInboxManager(), _console);
			_inboxExplorer.Show();
			_inboxExplorer.Hide();
		}

		/// <summary>
		/// This only hides the tray icon and leaves the forms in place.
		/// </summary>
		public void close() 
		{
			newMailForm.IconVisible = false;
		}

		public static void showSplash()
		{
			// Only the first call creates the splash, and Update paints it at once.
			if(splash == null)
			{
				splash = new Splash();
				splash.Show();
				splash.Update();
			}
				
		}
	
		public static void disposeSplash()
		{
			if(splash != null)
			{
				splash.Dispose();
			}
		}
	}
}
