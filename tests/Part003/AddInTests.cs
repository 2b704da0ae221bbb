/*
 * Loads the Outlook add-in through OutlookHost.Loader, runs its installer with and without an
 * install context, and points AutoUpdate at an update server that comes up late. The add-in test
 * checks the menu and toolbar captions and the periodic junk scan. The installer test checks the
 * recorded install path. The update test first lets a check fail with nothing listening and then
 * starts UpdateServer on the same port.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using _veltavo.org.messaging.OutlookGlue;
using renraVia.org.calleLio.UI;
using renraVia.org.calleLio.update;
using RenraVia.Tests.Part002;
using Office = Microsoft.Office.Core;

namespace RenraVia.Tests.Part003
{
	public class AddInTests
	{
		/// <summary>
		/// The add-in DLL and update.xml are looked up next to the test binaries.
		/// </summary>
		private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;

		/// <summary>
		/// Returns the captions in command-bar order, so the array comparisons below also check the
		/// order.
		/// </summary>
		private static string[] captions( Office.CommandBarControls controls )
		{
			return controls.Cast<Office.CommandBarControl>().Select( c => c.Caption ).ToArray();
		}

		/// <summary>
		/// The client's runtime loads the add-in over an installed and trained home: its buttons
		/// appear and the periodic scan moves a junk mail that arrives to the junk folder.
		/// </summary>
		[Fact]
		public void LoaderStartsTheAddInWhichAddsItsButtonsAndMovesNewJunk()
		{
			using ( Home home = new Home() )
			{
				home.Install();
				// The static interval is lowered only across Start and then raised to
				// int.MaxValue; the junk move asserted later shows the started add-in keeps the
				// short interval.
				OutlookSession.SCAN_INTERVAL = 300;
				IStartup addIn = new OutlookHost.Loader( home.App ).Start( Path.Combine( Bin, "RenraViaOutlookAddin.dll" ) );
				OutlookSession.SCAN_INTERVAL = int.MaxValue;
				try
				{
					Office.CommandBars bars = home.App.ActiveExplorer().CommandBars;
					Assert.Equal( new[] { "Delete Junk!", "Recover Junk", "Junk?", "Rescan" }, captions( bars["Standard"].Controls ) );
					Office.CommandBarControls menu = bars["Menu Bar"].Controls;
					Assert.Equal( new[] { "Delete as Junk!", "Recover from Junk" }, captions( ( (Office.CommandBarPopup)menu["Edit"] ).Controls ) );
					Assert.Equal( new[] { "New Mail Explorer..." }, captions( ( (Office.CommandBarPopup)menu["View"] ).Controls ) );
					Assert.Equal( new[] { "Config RenraVia..." }, captions( ( (Office.CommandBarPopup)menu["Tools"] ).Controls ) );
					Assert.Equal( new[] { "Add to RenraVia Contacts...", "Add to RenraVia Blocked..." }, captions( ( (Office.CommandBarPopup)menu["Actions"] ).Controls ) );

					home.Deliver( "Inbox", "10-casino.eml", "Online Casino <bonus@casino-royal.example>", "Free $500 casino bonus waiting for you",
						"Claim your free $500 bonus at our online casino!\r\nPlay now at http://casino-royal.example - win big tonight!" );
					// The mail must appear in the junk folder and also be gone from the Inbox, so
					// it is moved and not copied.
					Home.WaitFor( delegate { return home.Has( "Junk E-mail", "10-casino.eml" ); } );
					Assert.False( home.Has( "Inbox", "10-casino.eml" ) );
				}
				finally
				{
					// Shutdown sits in finally so the add-in stops even when an assertion fails.
					addIn.OnShutdown();
				}
			}
		}

		/// <summary>
		/// The start finds the add-in's files under the recorded folder; Mono's installutil gives
		/// the installer no context, so the folder then comes from the assembly itself.
		/// </summary>
		[Theory]
		[InlineData( true )]
		[InlineData( false )]
		public void InstallRecordsTheFolderThatHoldsTheAddInFiles( bool context )
		{
			using ( Home home = new Home() )
			{
				RenraViaOutlookAddin.Installer installer = new RenraViaOutlookAddin.Installer();
				// Without a context, the expected folder is the one holding the installer's own
				// assembly.
				string dir = Path.GetDirectoryName( installer.GetType().Assembly.Location );
				if ( context )
				{
					// With a context, the DLL is copied to a separate folder and named by the
					// assemblypath parameter, so the recorded folder must come from that
					// parameter.
					dir = Path.Combine( home.Dir, "addin" );
					Directory.CreateDirectory( dir );
					File.Copy( installer.GetType().Assembly.Location, Path.Combine( dir, "RenraViaOutlookAddin.dll" ) );
					installer.Context = new InstallContext();
					installer.Context.Parameters["assemblypath"] = Path.Combine( dir, "RenraViaOutlookAddin.dll" );
				}
				IDictionary state = new Hashtable();
				installer.Install( state );
				// InstallPath ends with a backslash, so a file name can be appended directly, as
				// the next line does.
				Assert.Equal( dir + "\\", Updater.InstallPath );
				Assert.True( File.Exists( Updater.InstallPath + "RenraViaOutlookAddin.dll" ) );
				// Uninstall gets the same state dictionary that Install filled.
				installer.Uninstall( state );
			}
		}

		/// <summary>
		/// A check that finds no server retries quietly and announces the newer version once the
		/// update server answers.
		/// </summary>
		[Fact]
		public void UpdateCheckRetriesUntilTheServerOffersANewerVersion()
		{
			using ( Home home = new Home() )
			{
				home.Install();
				AutoUpdate update = new AutoUpdate( home.Start() );
				update.Show();
				update.Hide();
				// A free port is found and released, so nothing is listening there when the first
				// check runs.
				TcpListener free = new TcpListener( IPAddress.Loopback, 0 );
				free.Start();
				int port = ( (IPEndPoint)free.LocalEndpoint ).Port;
				free.Stop();
				string url = "http://127.0.0.1:" + port + "/";
				update.checkForNewVersion( new Version( 1, 0, 0, 0 ), url + "update2.xml.asp", url + "RenraVia", true );
				// After a second with no server, no update information exists yet and the failed
				// attempt raises nothing in the test.
				Thread.Sleep( 1000 );
				Assert.Null( update.Upinfo );

				// The server is started on the very port the checker keeps retrying, so a later
				// attempt succeeds.
				HttpListener server = UpdateServer.Program.Start( port, Path.Combine( Bin, "update.xml" ) );
				try
				{
					Home.WaitFor( delegate { return update.Upinfo != null; } );
				}
				finally
				{
					server.Stop();
				}
				Assert.True( update.Upinfo.HasUpdate );
				Assert.Equal( new Version( 2, 0, 0, 0 ), update.Upinfo.Version );
				update.Dispose();
			}
		}
	}
}
