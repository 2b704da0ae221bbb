/*
 * Exercises OutlookSession over the copied sample store that GlueStore builds, with one fresh
 * store per test. The newMail helper collects "folder|subject" strings from a session's OnNewMail,
 * so a test subscribes first and then scans. The tests cover repeated scans and a restart on the
 * same folder info file, the time window of a rescan, reading and moving mails, button enabling
 * and clicks, and contact addresses.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ToolStrip = System.Windows.Forms.ToolStrip;
using ToolStripItem = System.Windows.Forms.ToolStripItem;
using MenuStrip = System.Windows.Forms.MenuStrip;
using _veltavo.org.messaging;
using _veltavo.org.messaging.OutlookGlue;
using Xunit;
using Office = Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace RenraVia.Tests.Part005
{
	public class OutlookGlueTests
	{
		/// <summary>
		/// The list fills as events fire; a session created later needs its own call, as after the
		/// restart.
		/// </summary>
		private static List<string> newMail( Session session )
		{
			List<string> got = new List<string>();
			session.OnNewMail += delegate( string folder, Message m ) { got.Add( folder + "|" + m.Subject ); };
			return got;
		}

		[Fact]
		public void ScanReportsEachNewMailOnceAlsoAfterARestart()
		{
			using ( GlueStore store = new GlueStore() )
			{
				List<string> got = newMail( store.Session );
				store.Session.scanForNewMessages();
				// The second scan right after the first must add nothing: 8 reports, all distinct,
				// mean each mail came once.
				store.Session.scanForNewMessages();
				Assert.Equal( 8, got.Count );
				Assert.Equal( 8, got.Distinct().Count() );
				Assert.Contains( GlueStore.INBOX + "|Lunch tomorrow?", got );

				store.Session.Dispose();
				// Open replaces store.Session with a new session on the folder info file that
				// Dispose committed and closed, and the new list listens to that session.
				got = newMail( store.Open() );
				store.Session.scanForNewMessages();
				Assert.Empty( got );

				// The scan window survives the restart: unmarked mail from long before is not taken.
				store.Deliver( "00-old.eml", "Long ago", "Wed, 01 Mar 2006 08:00:00 +0100", "" );
				// 1 Mar is two weeks before the last mail seen on 14 Mar, outside the 7-day
				// look-back, while 15 Mar is inside it, so only "Arrived later" is reported.
				store.Deliver( "09-new.eml", "Arrived later", "Wed, 15 Mar 2006 08:00:00 +0100", "" );
				store.Session.scanForNewMessages();
				Assert.Equal( new[] { GlueStore.INBOX + "|Arrived later" }, got );
			}
		}

		// The last scan saw mail up to 14 Mar 2006 16:48 +0100; later scans look back 7 days from there
		// and skip mail already marked "tmr", also where the locale writes the month first.
		[Theory]
		[InlineData( "Wed, 15 Mar 2006 08:00:00 +0100", "", true )]
		[InlineData( "Wed, 15 Mar 2006 08:00:00 +0100", "X-Mileage: tmr\r\n", false )]
		[InlineData( "Wed, 08 Mar 2006 18:00:00 +0100", "", true )]
		[InlineData( "Mon, 06 Mar 2006 18:00:00 +0100", "", false )]
		public void RescanFilterTakesUnmarkedMailOfTheLastWeek( string received, string extraHeader, bool found )
		{
			System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
			// The scans run under en-US and the culture is restored before the assert; the cutoff
			// is 7 Mar 16:48, so 8 Mar 18:00 falls inside and 6 Mar 18:00 outside.
			System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo( "en-US" );
			using ( GlueStore store = new GlueStore() )
			{
				// The first scan records the folder's scan state; subscribing after it counts only
				// what the rescan reports for the delivered mail.
				store.Session.scanForNewMessages();
				List<string> got = newMail( store.Session );
				store.Deliver( "09-new.eml", "Late", received, extraHeader );
				store.Session.scanForNewMessages();
				System.Threading.Thread.CurrentThread.CurrentCulture = culture;
				Assert.Equal( found ? 1 : 0, got.Count );
			}
		}

		[Fact]
		public void MessageProxyReadsHeadersSenderAndBodyOfTheMail()
		{
			using ( GlueStore store = new GlueStore() )
			{
				List<Message> inbox = store.Session[GlueStore.INBOX].Cast<Message>().ToList();
				Message meeting = inbox.Single( m => m.Subject == "Project meeting on Thursday" );
				Assert.Contains( "Message-ID: <01-meeting@example>", meeting.Headers );
				Assert.Equal( "anna.berger@example.org", meeting.FromAdress );
				Assert.StartsWith( "Hi,", meeting.Body );
				Assert.Null( meeting.HTMLBody );

				// A mail with only an HTML part gives its HTML as the body too.
				Message lottery = inbox.Single( m => m.FromAdress == "claims@lotto-winner.example" );
				Assert.Contains( "<h1>WINNER NOTIFICATION</h1>", lottery.Body );
				Assert.Equal( lottery.Body, lottery.HTMLBody );
			}
		}

		[Fact]
		public void MoveMessageMovesTheMailFileToTheTargetFolder()
		{
			using ( GlueStore store = new GlueStore() )
			{
				Folder junk = store.Session[GlueStore.JUNK];
				Message meds = store.Session[GlueStore.INBOX].Cast<Message>().Single( m => m.Subject.StartsWith( "Cheap" ) );
				Assert.True( meds.MoveMessage( junk ) );
				Assert.False( File.Exists( Path.Combine( store.Store, "Inbox", "02-cheap-meds.eml" ) ) );
				Assert.True( File.Exists( Path.Combine( store.Store, "Junk E-mail", "02-cheap-meds.eml" ) ) );
				// Assert.Same holds because the session hands out one folder object per path, and
				// the moved message's Parent is that object.
				Assert.Same( junk, meds.Parent );
				Assert.Contains( junk.Cast<Message>(), m => m.Subject == meds.Subject );
			}
		}

		[Fact]
		public void ButtonsAreEnabledOnlyInTheFoldersOfTheirListAndClickWithTheirCaption()
		{
			using ( GlueStore store = new GlueStore() )
			{
				// GOOD names only the Inbox, so buttons bound to GOOD are enabled there and
				// disabled in Junk E-mail, while the button with a null list stays enabled.
				store.Lists["GOOD"] = new[] { GlueStore.INBOX };
				List<string> clicked = new List<string>();
				dButtonClick click = delegate( string caption, ref bool cancel ) { clicked.Add( caption ); };
				OutlookExplorer explorer = store.Session.Explorer;
				explorer.addStandartButton( "Delete Junk!", 1786, click, "GOOD" );
				explorer.addStandartButton( "Junk?", 172, click, null );
				explorer.addMenuButton( 30003, "Delete as Junk!", 1786, click, "GOOD" );
				// The same menu button is added twice, and the assert below expects a single entry
				// in the Edit menu.
				explorer.addMenuButton( 30003, "Delete as Junk!", 1786, click, "GOOD" );

				Outlook.Explorer window = store.App.ActiveExplorer();
				Office.CommandBarControls standard = window.CommandBars["Standard"].Controls;
				Office.CommandBarPopup edit = (Office.CommandBarPopup) window.CommandBars["Menu Bar"].Controls["Edit"];
				Assert.Single( edit.Controls.Cast<Office.CommandBarControl>(), c => c.Caption == "Delete as Junk!" );

				window.CurrentFolder = ( (OutlookFolder) store.Session[GlueStore.JUNK] ).getMAPIFolder();
				Assert.False( standard["Delete Junk!"].Enabled );
				Assert.False( edit.Controls["Delete as Junk!"].Enabled );
				Assert.True( standard["Junk?"].Enabled );
				window.CurrentFolder = ( (OutlookFolder) store.Session[GlueStore.INBOX] ).getMAPIFolder();
				Assert.True( standard["Delete Junk!"].Enabled );
				Assert.True( edit.Controls["Delete as Junk!"].Enabled );

				// The click goes through the window's tool strip that is not the menu strip, and
				// the handler receives the button's caption.
				window.Controls.OfType<ToolStrip>().Single( s => !( s is MenuStrip ) ).Items.Cast<ToolStripItem>()
					.Single( i => i.Text == "Delete Junk!" ).PerformClick();
				Assert.Equal( new[] { "Delete Junk!" }, clicked );
			}
		}

		[Fact]
		public void ContactsEmailsAreTheAddressesOfTheContactsFolder()
		{
			using ( GlueStore store = new GlueStore() )
			{
				// OrderBy makes the comparison independent of the order in which the contacts
				// folder returns its items.
				Assert.Equal( new[] { "anna.berger@example.org", "lisa.wong@example.com", "tom.keller@example.net" },
					store.Session.getContactsEmails().Cast<string>().OrderBy( a => a ) );
			}
		}
	}
}
