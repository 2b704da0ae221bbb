/*
 * Checks that folder settings and user and machine properties written in one session are read back
 * in a later session, and how a folder list keeps its default when an entry is removed. Each test
 * gets its own Home, whose Dispose runs after the test, and opens a session from a named inf file.
 * SettingManager and FolderList are driven only through their public members, so the assertions
 * pin down the persisted behaviour rather than the storage format.
 */
using System;
using System.IO;
using Xunit;
using _veltavo.org.messaging;
using _veltavo.org.messaging.OutlookGlue;
using renraVia.org.calleLio.settings;

namespace RenraVia.Tests.Part002
{
	public class SettingsTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for every test, so each test gets a fresh Home, and Dispose
		/// releases it afterwards.
		/// </summary>
		private Home home = new Home();

		public void Dispose()
		{
			home.Dispose();
		}

		/// <summary>
		/// Folder lists go through the folder file, properties through the registry; a folder gone
		/// from the store comes back as a ghost and is kept.
		/// </summary>
		[Fact]
		public void SettingsRoundTripThroughTheFolderFileAndTheRegistry()
		{
			// The Old folder must exist before the first session opens so it can be added to a
			// list; it is deleted again after that session closes.
			Directory.CreateDirectory( Path.Combine( home.Store, "Old" ) );
			OutlookSession session = home.Session( "first.inf" );
			SettingManager sm = new SettingManager( session );
			// Before anything is saved, the properties read as their defaults: "ASK" for the
			// recover-contact setting and false for the installed flag.
			Assert.Equal( "ASK", sm.Properties.AsString( UserProperties.ADDRECOVERCONTACT ) );
			Assert.False( sm.LocalMaschineProperties.AsBool( UserProperties.IsINSTALLED ) );

			sm.Current[Settings.INBOXES].addFolder( session[Home.INBOX] );
			sm.Current[Settings.INBOXES].Default = session[Home.INBOX];
			sm.Current[Settings.SPAM].addFolder( session[Home.JUNK] );
			sm.Current[Settings.SPAM].Default = session[Home.JUNK];
			sm.Current[Settings.GOOD].addFolder( session[Home.GOOD] );
			// Old is added second, so after the reload it must sit at index 1, where the ghost
			// check looks for it.
			sm.Current[Settings.GOOD].addFolder( session[@"\\Personal Folders\Old"] );
			// Only the folder lists are saved explicitly; the two properties are set after this
			// call and are still read back in the second session.
			sm.saveSettings();
			sm.Properties.setProperty( UserProperties.ADDRECOVERCONTACT, "ADD" );
			sm.LocalMaschineProperties.setProperty( UserProperties.IsINSTALLED, "true" );
			// The session is closed before Old is deleted, so the next session finds a recorded
			// folder that no longer exists in the store.
			session.Dispose();
			Directory.Delete( Path.Combine( home.Store, "Old" ) );

			session = home.Session( "second.inf" );
			SettingManager again = new SettingManager( session );
			Assert.Equal( Home.INBOX, again.Current.DefaultInbox.FullName );
			Assert.Equal( Home.JUNK, again.Current.DefaultSPAM.FullName );
			// ALLGOOD covers both the inbox list and the good list, while ALLBAD covers the spam
			// list but not the inbox.
			Assert.True( again.isFolderInList( Home.GOOD, Settings.ALLGOOD ) );
			Assert.True( again.isFolderInList( Home.INBOX, Settings.ALLGOOD ) );
			Assert.False( again.isFolderInList( Home.INBOX, Settings.ALLBAD ) );
			Assert.True( again.isFolderInList( Home.JUNK, Settings.ALLBAD ) );
			// The vanished folder still counts toward the list's two entries, but it is left out
			// of the active folders, giving 2 against 1.
			Assert.Equal( 2, again.Current[Settings.GOOD].GetFolders().Count );
			Assert.IsType<GhostFolder>( again.Current[Settings.GOOD].GetFolders()[1] );
			Assert.Equal( 1, again.Current[Settings.GOOD].GetActiveFolders().Count );
			Assert.Equal( "ADD", again.Properties.AsString( UserProperties.ADDRECOVERCONTACT ) );
			Assert.True( again.LocalMaschineProperties.AsBool( UserProperties.IsINSTALLED ) );
			session.Dispose();
		}

		/// <summary>
		/// Removing a folder listed before the default one leaves the same folder the default.
		/// </summary>
		[Fact]
		public void RemovingAFolderBeforeTheDefaultKeepsTheDefault()
		{
			OutlookSession session = home.Session( "remove.inf" );
			FolderList list = new FolderList();
			list.addFolder( session[Home.GOOD] );
			list.addFolder( session[Home.INBOX] );
			list.Default = session[Home.INBOX];
			// The removed entry comes before the default, so the default must follow the folder
			// and not its position.
			list.removeFolder( session[Home.GOOD] );
			Assert.NotNull( list.Default );
			Assert.Equal( Home.INBOX, list.Default.FullName );
			session.Dispose();
		}
	}
}
