/*
 * Builds one isolated installation per test. The constructor copies the sample store into a unique
 * temp folder and sorts eight sample mails into Good and Junk E-mail. It also points the install
 * path, the XDG folders and jcFactory's REG_KEY there. Install then writes the folder settings and
 * trains a database the way the wizard does, and Start opens the console over the same store.
 * Dispose restores the install path and deletes the registry keys and the folder.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Application = System.Windows.Forms.Application;
using Microsoft.Win32;
using _veltavo.org.messaging;
using _veltavo.org.messaging.OutlookGlue;
using renraVia.org.calleLio;
using renraVia.org.calleLio.factory;
using renraVia.org.calleLio.messaging;
using renraVia.org.calleLio.settings;
using renraVia.org.calleLio.update;
using renraVia.org.JMController;
using renraVia.org.JMController.database;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace RenraVia.Tests.Part002
{
	/// <summary>
	/// One RenraVia per test: the sample store copied to a temp folder with its good mail moved to
	/// "Good" and its junk to "Junk E-mail", the data folder beside it, the settings under a
	/// registry key of its own, and the install path set where the installer sets it.
	/// </summary>
	public class Home : IDisposable
	{
		/// <summary>
		/// Session paths of the folders that sit as Inbox, Junk E-mail and Good under Store.
		/// </summary>
		public const string INBOX = @"\\Personal Folders\Inbox";
		public const string JUNK = @"\\Personal Folders\Junk E-mail";
		public const string GOOD = @"\\Personal Folders\Good";

		public readonly string Dir = Path.Combine( Path.GetTempPath(), "renravia" + Guid.NewGuid().ToString( "N" ) );
		/// <summary>
		/// A fresh GUID per instance keeps one test's settings from leaking into the next. Dispose
		/// deletes this key in both hives.
		/// </summary>
		public readonly string RegKey = @"Software\renravia.org\Tests\" + Guid.NewGuid().ToString( "N" );
		public readonly Outlook.ApplicationClass App;
		public jcConsole Con;
		private string _installPath;

		static Home()
		{
			// Mono takes the machine registry's folder from this variable when first used.
			if ( Environment.GetEnvironmentVariable( "MONO_REGISTRY_PATH" ) == null )
				Environment.SetEnvironmentVariable( "MONO_REGISTRY_PATH", Path.Combine( Path.GetTempPath(), "renravia-registry" ) );
			// Stops the timed scan, so tests decide when mail is checked by calling
			// CheckNewMessages.
			OutlookSession.SCAN_INTERVAL = int.MaxValue;
		}

		public Home()
		{
			// Kept so that Dispose can put back the install path this test overrides.
			_installPath = Updater.InstallPath;
			Directory.CreateDirectory( Path.Combine( Dir, "install" ) );
			Updater.InstallPath = Path.Combine( Dir, "install" ) + "\\";
			Environment.SetEnvironmentVariable( "XDG_DATA_HOME", Path.Combine( Dir, "data" ) );
			Environment.SetEnvironmentVariable( "XDG_CONFIG_HOME", Path.Combine( Dir, "config" ) );
			// Clears jcFactory's private static _appData by reflection before this Home writes its
			// own REG_KEY into ApplicationData.
			typeof( jcFactory ).GetField( "_appData", BindingFlags.NonPublic | BindingFlags.Static ).SetValue( null, null );
			jcFactory.ApplicationData["REG_KEY"] = RegKey;

			// After the copy, four mails go to Good and four to Junk E-mail, and the rest stay in
			// Inbox. Install trains on exactly these folders.
			Part005.GlueStore.copy( Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "SampleStore" ), Store );
			Directory.CreateDirectory( Path.Combine( Store, "Good" ) );
			foreach ( string name in new string[] { "01-meeting", "03-invoice", "05-lunch", "07-release" } )
				File.Move( Path.Combine( Store, "Inbox", name + ".eml" ), Path.Combine( Store, "Good", name + ".eml" ) );
			foreach ( string name in new string[] { "02-cheap-meds", "04-lottery", "06-loan", "08-watches" } )
				File.Move( Path.Combine( Store, "Inbox", name + ".eml" ), Path.Combine( Store, "Junk E-mail", name + ".eml" ) );
			App = new Outlook.ApplicationClass( Store );
		}

		public string Store
		{
			get { return Path.Combine( Dir, "store" ); }
		}

		public OutlookSession Session( string infoFile )
		{
			return new OutlookSession( App, null, Path.Combine( Dir, infoFile ) );
		}

		/// <summary>
		/// What the configuration wizard leaves: installed, Inbox and junk folder chosen, the good
		/// and junk folders learned; no popups.
		/// </summary>
		public void Install()
		{
			OutlookSession session = Session( "preset.inf" );
			SettingManager sm = new SettingManager( session );
			// The junk folder serves twice: as the folder junk is moved to, and as the bad folder
			// trained on.
			add( sm.Current[Settings.INBOXES], session[INBOX] );
			add( sm.Current[Settings.SPAM], session[JUNK] );
			add( sm.Current[Settings.GOOD], session[GOOD] );
			add( sm.Current[Settings.BAD], session[JUNK] );
			sm.saveSettings();
			sm.LocalMaschineProperties.setProperty( UserProperties.IsINSTALLED, "true" );
			foreach ( string key in new string[] { UserProperties.POP_NEWMAIL, UserProperties.POPUP_GOOD, UserProperties.POPUP_UNCERTAIN, UserProperties.POPUP_JUNK } )
				sm.Properties.setProperty( key, "false" );

			JCConnection db = new JCConnection();
			db.open( new ConnectionInfo( sm.Properties.AsString( UserProperties.DATABASE_STRING ) ), false, false );
			JunkMessagesController jmc = new JunkMessagesController( db, null );
			// The flags are set before training, and the console test later expects them still on
			// after Start.
			jmc.UseDoubleTokens = true;
			jmc.UseBNR = true;
			TrainingProcessor training = new TrainingProcessor( sm.Current[Settings.GOOD].GetActiveFolders(), sm.Current[Settings.BAD].GetActiveFolders(), jmc );
			training.start();
			// Training runs in the background, so the database is closed only after it ends,
			// before the console opens it.
			WaitFor( delegate { return !training.IsRunning; } );
			db.Close();
			session.Dispose();
		}

		private static void add( FolderList list, Folder folder )
		{
			list.addFolder( folder );
			list.Default = folder;
		}

		public jcConsole Start()
		{
			Con = jcFactory.CreateRenraViaConsole( App );
			return Con;
		}

		public void Deliver( string folder, string file, string from, string subject, string body )
		{
			// The "r" format writes an RFC 1123 date. The blank line separates the headers from
			// the body.
			File.WriteAllText( Path.Combine( Store, folder, file ), "Received: from mx by mail; " + DateTime.Now.ToString( "r" )
				+ "\r\nFrom: " + from + "\r\nSubject: " + subject + "\r\n\r\n" + body + "\r\n" );
		}

		public bool Has( string folder, string file )
		{
			return File.Exists( Path.Combine( Store, folder, file ) );
		}

		/// <summary>
		/// The mail of that subject in the console's folder.
		/// </summary>
		public Message Mail( string folder, string subject )
		{
			// Searches the console's session, so Start must have run first. Null entries are
			// skipped, and a missing subject throws.
			foreach ( Message m in Con.getSession()[folder] )
				if ( m != null && m.Subject == subject )
					return m;
			throw new ArgumentException( subject + " not in " + folder );
		}

		public static void WaitFor( Func<bool> done )
		{
			// The condition is polled every 20 ms for at most 60 seconds, pumping window messages
			// each time. Work posted with BeginInvoke only runs during that pumping.
			DateTime end = DateTime.Now.AddSeconds( 60 );
			while ( !done() )
			{
				if ( DateTime.Now > end )
					throw new TimeoutException();
				try
				{
					// Posted work of windows that other tests left behind may fail here.
					Application.DoEvents();
				}
				catch ( Exception )
				{
				}
				Thread.Sleep( 20 );
			}
		}

		public void Dispose()
		{
			// Both calls sit in one try, so a failure there still leaves the registry and folder
			// cleanup to run.
			try
			{
				if ( Con != null )
					Con.Dispose();
				App.ActiveExplorer().Dispose();
			}
			catch ( Exception )
			{
			}
			// The false argument ignores a key that was never created.
			Registry.CurrentUser.DeleteSubKeyTree( RegKey, false );
			Registry.LocalMachine.DeleteSubKeyTree( RegKey, false );
			using ( RegistryKey key = Registry.LocalMachine.OpenSubKey( @"Software\renravia.org\RenraVia", true ) )
			{
				// When no install path existed before the test, the InstallPath value under the
				// product key is removed instead of restored.
				if ( _installPath != null )
					Updater.InstallPath = _installPath;
				else if ( key != null )
					key.DeleteValue( "InstallPath", false );
			}
			try
			{
				// A folder that cannot be deleted does not fail the test.
				Directory.Delete( Dir, true );
			}
			catch ( Exception )
			{
			}
		}
	}
}
