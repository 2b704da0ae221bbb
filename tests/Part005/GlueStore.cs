using System;
using System.Collections;
using System.IO;
using _veltavo.org.messaging;
using _veltavo.org.messaging.OutlookGlue;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace RenraVia.Tests.Part005
{
	/// <summary>
	/// A copy of the sample store in a fresh temp folder, the client over it and a session with its
	/// folder info file beside it.
	/// </summary>
	public class GlueStore : IDisposable, IFolderManager
	{
		public const string INBOX = @"\\Personal Folders\Inbox";
		public const string JUNK = @"\\Personal Folders\Junk E-mail";

		public readonly string Dir = Path.Combine( Path.GetTempPath(), "glue" + Guid.NewGuid().ToString( "N" ) );
		public readonly Outlook.ApplicationClass App;
		public OutlookSession Session;
		/// <summary>
		/// Folder-list name to the full names in it, as the settings would answer.
		/// </summary>
		public Hashtable Lists = new Hashtable();

		public GlueStore()
		{
			copy( Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "SampleStore" ), Store );
			App = new Outlook.ApplicationClass( Store );
			Open();
		}

		public string Store
		{
			get { return Path.Combine( Dir, "store" ); }
		}

		public OutlookSession Open()
		{
			Session = new OutlookSession( App, null, Path.Combine( Dir, "outlookfolder.inf" ) );
			Session.setSettingManager( this );
			return Session;
		}

		/// <summary>
		/// Drops a mail into the Inbox folder as the client's delivery would.
		/// </summary>
		public void Deliver( string name, string subject, string received, string extraHeader )
		{
			File.WriteAllText( Path.Combine( Store, "Inbox", name ), "Received: from mx by mail; " + received
				+ "\r\nFrom: New Sender <new@example.net>\r\nSubject: " + subject + "\r\n" + extraHeader + "\r\nhello\r\n" );
		}

		public bool isFolderInList( string folder, string list )
		{
			return Array.IndexOf( (string[]) Lists[list], folder ) >= 0;
		}

		public IList getInboxFolders()
		{
			return new ArrayList { Session[INBOX] };
		}

		internal static void copy( string from, string to )
		{
			Directory.CreateDirectory( to );
			foreach ( string file in Directory.GetFiles( from ) )
			{
				File.Copy( file, Path.Combine( to, Path.GetFileName( file ) ) );
			}
			foreach ( string dir in Directory.GetDirectories( from ) )
			{
				copy( dir, Path.Combine( to, Path.GetFileName( dir ) ) );
			}
		}

		public void Dispose()
		{
			Session.Dispose();
			App.ActiveExplorer().Dispose();
			Directory.Delete( Dir, true );
		}
	}
}
