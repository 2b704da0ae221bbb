/*
 * Runs the console's jobs end to end. Each test installs and trains a fresh Home, starts the
 * console through jcFactory, delivers .eml files or calls the console, and then checks where the
 * files sit in the store folders, the trained counts, the statistics and the black and white list
 * files. Work the console does in the background is awaited with Home.WaitFor. Start must come
 * after Install, and Mail needs Start.
 */
using System;
using System.IO;
using Xunit;
using _veltavo.org.messaging;
using renraVia.org.calleLio;
using renraVia.org.calleLio.factory;
using renraVia.org.calleLio.messaging;
using renraVia.org.calleLio.settings;
using renraVia.org.JMController;
using renraVia.org.JMController.blockList;
using renraVia.org.JMController.database;

namespace RenraVia.Tests.Part002
{
	/// <summary>
	/// The jobs through the console as jcFactory wires it, over an installed and trained home.
	/// </summary>
	public class ConsoleTests : IDisposable
	{
		/// <summary>
		/// xUnit makes one instance per test, so every test has its own store, registry key and
		/// data folder. Dispose tears them all down.
		/// </summary>
		private Home home = new Home();

		public void Dispose()
		{
			home.Dispose();
		}

		[Fact]
		public void StartUpOpensTheStoredDatabaseAndTakesInTheMailThatCameMeanwhile()
		{
			home.Install();
			// Delivered before Start, so the startup scan is expected to sort this mail and count
			// it as the one mail in statistic 0.
			home.Deliver( "Inbox", "09-watches.eml", "Luxury Replica <sales@replica-watch.example>",
				"Rolex replica watches - best quality, lowest prices", "Luxury replica watches from $99!\r\nRolex, Omega, Breitling - best quality.\r\nVisit http://replica-watch.example now, limited offer!" );
			jcConsole con = home.Start();

			Assert.True( File.Exists( jcFactory.ApplicationData["TOKENDB"] ) );
			// Four is the number of files Home moves into Good, which Install trains.
			Assert.Equal( 4, con.AI.GoodMessagesCount );
			string stored = con.Properties.AsString( UserProperties.DATABASE_STRING + "_RENRAVIA" );
			Assert.Contains( "token.storage", stored );
			Assert.True( con.AI.UseDoubleTokens && con.AI.UseBNR );
			// The startup scan runs in the background, so the test polls until the single
			// delivered mail has been counted.
			Home.WaitFor( delegate { return con.StatisticManager.search( 0 ).Count == 1; } );
			Assert.True( home.Has( "Junk E-mail", "09-watches.eml" ) );
		}

		[Fact]
		public void NewJunkIsMovedToTheJunkFolderLearnedAndCounted()
		{
			home.Install();
			jcConsole con = home.Start();
			home.Deliver( "Inbox", "10-casino.eml", "Online Casino <bonus@casino-royal.example>", "Free $500 casino bonus waiting for you",
				"Claim your free $500 bonus at our online casino!\r\nPlay now at http://casino-royal.example - win big tonight!" );
			home.Deliver( "Inbox", "11-meeting.eml", "Anna Berger <anna.berger@example.org>", "Project meeting on Thursday",
				"Hi,\r\n\r\nthe project meeting moves to Thursday 10:00, room 2.14.\r\nPlease bring the test report.\r\n\r\nAnna" );

			// Home sets SCAN_INTERVAL to int.MaxValue, so a scan happens only when called like
			// this.
			con.CheckNewMessages();
			Home.WaitFor( delegate { return con.StatisticManager.search( 0 ).Count == 2; } );

			Assert.True( home.Has( "Junk E-mail", "10-casino.eml" ) );
			Assert.True( home.Has( "Inbox", "11-meeting.eml" ) );
			Assert.Equal( mood.Bad, con.AI.IsMessageTrained( home.Mail( Home.JUNK, "Free $500 casino bonus waiting for you" ) ) );
			// The count stands at six after install and startup (see the shutdown test), plus the
			// casino mail, giving seven.
			Assert.Equal( 7, con.AI.JunkMessagesCount );
		}

		/// <summary>
		/// With ADD, recovering a mail is expected to whitelist its sender. With DISABLED, the
		/// sender stays on no list.
		/// </summary>
		[Theory]
		[InlineData( "ADD", BlockListType.whiteList )]
		[InlineData( "DISABLED", BlockListType.none )]
		public void DeleteAndRecoverMoveTheMailAndLearnIt( string addContact, BlockListType listed )
		{
			home.Install();
			jcConsole con = home.Start();
			con.Properties.setProperty( UserProperties.ADDRECOVERCONTACT, addContact );

			con.DeleteAsSpam( home.Mail( Home.GOOD, "Lunch tomorrow?" ), true );
			Assert.True( home.Has( "Junk E-mail", "05-lunch.eml" ) );
			Message mail = home.Mail( Home.JUNK, "Lunch tomorrow?" );
			Assert.Equal( mood.Bad, con.AI.IsMessageTrained( mail ) );
			// Deleting a good mail as spam is counted as one junk that was not recognized, and
			// recovering it counts as one false positive.
			Assert.Equal( 1, con.StatisticManager.search( 0 ).NotRecon );

			con.TreasAsGood( mail, true );
			Assert.True( home.Has( "Inbox", "05-lunch.eml" ) );
			Assert.Equal( mood.Good, con.AI.IsMessageTrained( mail ) );
			Assert.Equal( 1, con.StatisticManager.search( 0 ).FalsePositiv );
			Assert.Equal( listed, con.AI.classifyMessage( mail, ClassifyMethod.BNR ).IsInBlockList );
		}

		[Fact]
		public void BlockingAndAddingASenderChangeTheListsAndTheClassification()
		{
			home.Install();
			jcConsole con = home.Start();
			home.Deliver( "Inbox", "12-offer.eml", "Bob Miller <bob@partner.example>", "Offer for the new project", "Here is our offer." );
			Message mail = home.Mail( Home.INBOX, "Offer for the new project" );
			CommandProcessor commands = con.getInboxManager();

			// Blocking writes the sender to the BLACKLIST file. Adding it as a contact afterwards
			// is expected to move it to the WHITELIST and off the black list.
			con.AddBlocked( mail );
			Assert.Equal( MessageClass.Junk, commands.getActualMessageClass( mail ) );
			Assert.Contains( "bob@partner.example", File.ReadAllText( jcFactory.ApplicationData["BLACKLIST"] ) );

			con.AddContact( mail );
			Assert.Equal( MessageClass.Good, commands.getActualMessageClass( mail ) );
			Assert.Contains( "bob@partner.example", File.ReadAllText( jcFactory.ApplicationData["WHITELIST"] ) );
			Assert.DoesNotContain( "bob@partner.example", File.ReadAllText( jcFactory.ApplicationData["BLACKLIST"] ) );
		}

		[Fact]
		public void TrainingLearnsTheFoldersAndTakesTheContacts()
		{
			home.Install();
			home.Deliver( "Good", "13-thanks.eml", "Tom Keller <tom.keller@example.net>", "Thanks for the payment", "Payment arrived, thanks.\r\nTom" );
			jcConsole con = home.Start();
			DateTime started = DateTime.Now;

			con.learnAI( true, false );
			Home.WaitFor( delegate { return !con.IsAItraining; } );

			// Five is the four trained good files plus 13-thanks.eml, delivered into Good before
			// Start.
			Assert.Equal( 5, con.AI.GoodMessagesCount );
			Assert.Equal( 6, con.AI.JunkMessagesCount );
			Assert.Equal( 5, con.StatisticManager.InitialTrainingStatistic.NotRecon );
			Assert.InRange( con.StatisticManager.InitialTrainingStatistic.Date, started, DateTime.Now );
			Assert.Contains( "anna.berger@example.org", File.ReadAllText( jcFactory.ApplicationData["WHITELIST"] ) );
		}

		[Fact]
		public void ATrainingThatFailsLetsTheScanGoOn()
		{
			home.Install();
			jcConsole con = home.Start();
			// With the Good folder gone from disk, the training is expected to fail. The test then
			// checks that a later scan still moves new junk.
			Directory.Delete( Path.Combine( home.Store, "Good" ), true );

			con.learnAI( false, false );
			Home.WaitFor( delegate { return !con.IsAItraining; } );
			home.Deliver( "Inbox", "10-casino.eml", "Online Casino <bonus@casino-royal.example>", "Free $500 casino bonus waiting for you",
				"Claim your free $500 bonus at our online casino!\r\nPlay now at http://casino-royal.example - win big tonight!" );
			con.CheckNewMessages();
			Home.WaitFor( delegate { return home.Has( "Junk E-mail", "10-casino.eml" ); } );
		}

		[Fact]
		public void TheContactsCountAgainOnceAProofHasFinished()
		{
			home.Install();
			jcConsole con = home.Start();
			Message mail = home.Mail( Home.GOOD, "Project meeting on Thursday" );
			con.AddContact( mail );

			// The proof opens a FolderPicker window. The test finds it among the open forms,
			// cancels it on its own thread through BeginInvoke, and then expects the contact added
			// before still to be whitelisted.
			AIProofProcessor proof = con.createProofProcessor();
			proof.start();
			System.Windows.Forms.Form picker = null;
			Home.WaitFor( delegate
			{
				foreach ( System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms )
					if ( f.GetType().Name == "FolderPicker" && f.IsHandleCreated )
						picker = f;
				return picker != null;
			} );
			picker.BeginInvoke( (System.Windows.Forms.MethodInvoker) delegate { picker.DialogResult = System.Windows.Forms.DialogResult.Cancel; } );
			Home.WaitFor( delegate { return !proof.IsRunning; } );
			Assert.Equal( BlockListType.whiteList, con.AI.classifyMessage( mail, ClassifyMethod.BNR ).IsInBlockList );
		}

		[Fact]
		public void ShutdownSavesTheStatisticsAndReleasesTheDatabaseAndStore()
		{
			home.Install();
			jcConsole con = home.Start();
			con.StatisticManager.CountNewMail();
			// Dispose is expected to close the AI database, so the second Start reads the saved
			// statistics and the junk count back from disk.
			con.Dispose();
			Assert.False( con.AI.IsOpen );

			jcConsole again = home.Start();
			Assert.Equal( 1, again.StatisticManager.search( 0 ).Count );
			Assert.Equal( 6, again.AI.JunkMessagesCount );
		}
	}
}
