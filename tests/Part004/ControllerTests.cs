/*
 * Tests JunkMessagesController: learning, classifying, relearning, forgetting, BNR, persistence of
 * the file database, white and black lists, feature rules and matcher conditions. Most tests start
 * from Fixture, whose LearnAll leads to three junk and three good messages, as the counts below
 * show. Every learn call takes a ClassifiedMessage, so each message is classified first; PARSEONLY
 * is used when only the tokens are needed.
 */
using System.Collections;
using System.IO;
using System.Linq;
using _veltavo.org.messaging;
using renraVia.org.JMController;
using renraVia.org.JMController.blockList;
using renraVia.org.JMController.classifying;
using renraVia.org.JMController.database;
using renraVia.org.JMController.features;
using Xunit;

namespace RenraVia.Tests.Part004
{
	public class ControllerTests
	{
		[Fact]
		public void LearnedMessagesClassifyNewOnesAndCountsMatch()
		{
			using(Fixture f = new Fixture())
			{
				f.LearnAll();
				// Distinct tokens are keyed as category plus name, so the same word in two
				// categories counts twice, matching how TokenCount counts.
				Hashtable learned = new Hashtable();
				foreach(Message m in Fixture.Junk.Concat(Fixture.Good))
					foreach(classifyer token in f.Jmc.classifyMessage(m, ClassifyMethod.PARSEONLY).Tokens)
						learned[token.Category + "|" + token.Name] = true;

				Assert.Equal(3, f.Jmc.JunkMessagesCount);
				Assert.Equal(3, f.Jmc.GoodMessagesCount);
				Assert.Equal(learned.Count, f.Jmc.TokenCount);

				ClassifiedMessage junk = f.Jmc.classifyMessage(Fixture.JunkLike, ClassifyMethod.BNR);
				ClassifiedMessage good = f.Jmc.classifyMessage(Fixture.GoodLike, ClassifyMethod.FULL);
				Assert.Equal(MessageClass.Junk, junk.Class);
				// Both probes must land clearly on their side: above 0.9 for junk and below 0.1
				// for good.
				Assert.True(junk.Propability > 0.9);
				Assert.Equal(MessageClass.Good, good.Class);
				Assert.True(good.Propability < 0.1);
				Assert.NotEmpty(junk.Analysis.Final);
				// No block list has been set, so the block-list result is none.
				Assert.Equal(BlockListType.none, junk.IsInBlockList);
			}
		}

		[Fact]
		public void LearnedMessageIsTrainedWithItsMoodAndMovesOnRelearn()
		{
			using(Fixture f = new Fixture())
			{
				Message m = Fixture.Good[0];
				Assert.Equal(mood.Unknown, f.Jmc.IsMessageTrained(m));
				Assert.True(f.Jmc.learnGood(f.Jmc.classifyMessage(m, ClassifyMethod.PARSEONLY)));
				Assert.Equal(mood.Good, f.Jmc.IsMessageTrained(m));
				// Learning the same message with the same mood again returns false and does not
				// raise the good count.
				Assert.False(f.Jmc.learnGood(f.Jmc.classifyMessage(m, ClassifyMethod.PARSEONLY)));
				Assert.Equal(1, f.Jmc.GoodMessagesCount);

				// Learning a good message as junk moves it: good falls to 0 and junk rises to 1.
				Assert.True(f.Jmc.learnJunk(f.Jmc.classifyMessage(m, ClassifyMethod.PARSEONLY)));
				Assert.Equal(mood.Bad, f.Jmc.IsMessageTrained(m));
				Assert.Equal(0, f.Jmc.GoodMessagesCount);
				Assert.Equal(1, f.Jmc.JunkMessagesCount);
			}
		}

		[Fact]
		public void ForgettingUndoesALearn()
		{
			using(Fixture f = new Fixture())
			{
				// Pair tokens are switched on before learning, so forget has to undo those as
				// well.
				f.Jmc.UseDoubleTokens = true;
				ClassifiedMessage cm = f.Jmc.classifyMessage(Fixture.Junk[0], ClassifyMethod.PARSEONLY);
				f.Jmc.learnJunk(cm);
				Assert.True(f.Jmc.forget(cm));

				Assert.Equal(0, f.Jmc.JunkMessagesCount);
				Assert.Equal(mood.Unknown, f.Jmc.IsMessageTrained(Fixture.Junk[0]));
				// A second forget of the same message returns false.
				Assert.False(f.Jmc.forget(cm));
				// After the forget, every token of the message is back to appearing in zero
				// messages.
				foreach(classifyer token in f.Jmc.classifyMessage(Fixture.Junk[0], ClassifyMethod.BNR).Tokens)
					Assert.Equal(0, token.AppearesInMessages);
			}
		}

		[Fact]
		public void WithBNRMovingAMessageAndBackRestoresTheDatabase()
		{
			using(Fixture f = new Fixture())
			{
				f.Jmc.UseBNR = true;
				f.LearnAll();
				int tokens = f.Jmc.TokenCount;
				double good = f.Jmc.classifyMessage(Fixture.GoodLike, ClassifyMethod.BNR).Propability;
				double junk = f.Jmc.classifyMessage(Fixture.JunkLike, ClassifyMethod.BNR).Propability;
				Message m = Fixture.Good[0];
				// m was learned as good by LearnAll, so moving it to junk, forgetting it and
				// relearning it as good should end in the state LearnAll left; the probabilities
				// are compared exactly.
				Assert.True(f.Jmc.learnJunk(f.Jmc.classifyMessage(m, ClassifyMethod.BNR)));
				Assert.True(f.Jmc.forget(f.Jmc.classifyMessage(m, ClassifyMethod.BNR)));
				Assert.True(f.Jmc.learnGood(f.Jmc.classifyMessage(m, ClassifyMethod.PARSEONLY)));

				Assert.Equal(tokens, f.Jmc.TokenCount);
				Assert.Equal(good, f.Jmc.classifyMessage(Fixture.GoodLike, ClassifyMethod.BNR).Propability);
				Assert.Equal(junk, f.Jmc.classifyMessage(Fixture.JunkLike, ClassifyMethod.BNR).Propability);
			}
		}

		/// <summary>
		/// Builds a plain-text message whose header block ends each line with CRLF; the sender and
		/// body are the only parts that vary.
		/// </summary>
		static Message Received(string from, string subject, string body)
		{
			return new LocalMessage("Content-Type: text/plain; charset=us-ascii\r\nMIME-Version: 1.0\r\nReceived: from mx.home.example by mail.home.example with SMTP\r\n"
				+ "X-Mailer: Mailer 2.0\r\nFrom: " + from + "\r\nTo: me@home.example\r\n", subject, body, null);
		}

		[Fact]
		public void WithBNRJunkTrainedAsGoodThenDeletedAsJunkLeavesGoodMailGood()
		{
			Message[] inboxJunk = {
				Received("offers@pills.example", "Cheap pills offer", "Buy cheap pills now! Best viagra discount offer of the year, click here to order and save your money today."),
				Received("sales@watches.example", "Discount watches", "Luxury watches at a discount price, order your replica watch today and get free shipping. Click here now."),
				Received("promo@winner.example", "You are a winner", "Congratulations, you have won a prize! Claim your prize now, click here and enter your bank details to receive the money."),
				Received("jobs@home.example", "Work from home", "Earn money from home, no experience needed. Start today and make thousands every week, click here to join.") };
			Message[] good = {
				Received("alice@work.example", "Project meeting tomorrow", "Hi team, the project meeting is tomorrow at ten in the small room. Please bring the report and the agenda, and let me know if you cannot make it. Thanks, Alice"),
				Received("bob@work.example", "Report draft", "Hello, attached is the draft of the report for the project review. Please read it before the meeting and send me your comments by Friday. Regards, Bob"),
				Received("carol@work.example", "Agenda for the review", "The review agenda: budget, schedule and the report. We will also plan the next steps of the project. See you at the meeting. Carol"),
				Received("erin@work.example", "Lunch on Friday", "Hi, would you like to join us for lunch on Friday after the meeting? We could talk about the project plan. Cheers, Erin") };
			Message[] junk = {
				Received("cash@loan.example", "Loan approved", "Your loan is approved. Get cash today at the lowest rate, no credit check, click here to apply now."),
				Received("date@singles.example", "Hot singles", "Meet hot singles in your area tonight, sign up free and click here to see photos now.") };
			using(Fixture f = new Fixture())
			{
				f.Jmc.UseBNR = true;
				foreach(Message m in inboxJunk.Concat(good))
					f.Jmc.learnGood(f.Jmc.classifyMessage(m, ClassifyMethod.PARSEONLY));
				foreach(Message m in junk)
					f.Jmc.learnJunk(f.Jmc.classifyMessage(m, ClassifyMethod.PARSEONLY));
				// The four junk mails first trained as good are relearned as junk with BNR, so
				// each call is a move and returns true.
				foreach(Message m in inboxJunk)
					Assert.True(f.Jmc.learnJunk(f.Jmc.classifyMessage(m, ClassifyMethod.BNR)));

				MessageClass goodProbe = f.Jmc.classifyMessage(Received("dave@work.example", "Meeting notes",
					"Hi Alice, thanks for the meeting today. I have added my notes to the report and the project plan. Regards, Dave"), ClassifyMethod.BNR).Class;
				MessageClass junkProbe = f.Jmc.classifyMessage(Received("deals@spam.example", "Cheap viagra offer",
					"Order cheap viagra pills now, click here for a discount and save money today."), ClassifyMethod.BNR).Class;
				// Each probe may land in the firm class or the possible class on its side, but
				// never on the other side.
				Assert.Contains(goodProbe, new[]{ MessageClass.Good, MessageClass.PossibleGood });
				Assert.Contains(junkProbe, new[]{ MessageClass.Junk, MessageClass.PossibleJunk });
			}
		}

		[Fact]
		public void FileDatabaseKeepsDataAfterReopenAndCreateNewEmptiesIt()
		{
			using(Fixture f = new Fixture())
			{
				f.LearnAll();
				// A stored property must survive closing and reopening the same database file.
				f.Connection.SetProperty("STATISTICS", "1:2:3");
				int tokens = f.Jmc.TokenCount;
				f.Connection.Close();

				f.Open();
				Assert.Equal(3, f.Jmc.JunkMessagesCount);
				Assert.Equal(3, f.Jmc.GoodMessagesCount);
				Assert.Equal(tokens, f.Jmc.TokenCount);
				Assert.Equal(mood.Bad, f.Jmc.IsMessageTrained(Fixture.Junk[1]));
				Assert.Equal("1:2:3", f.Connection.GetProperty("STATISTICS"));
				Assert.Equal(MessageClass.Junk, f.Jmc.classifyMessage(Fixture.JunkLike, ClassifyMethod.BNR).Class);
				Assert.True(f.Connection.IsDatabaseValid);

				// A new database clears the message counts, the tokens and the trained marks, but
				// it does set the CREATION global property.
				Assert.True(f.Connection.createNewDatabase());
				Assert.Equal(0, f.Jmc.JunkMessagesCount + f.Jmc.GoodMessagesCount);
				Assert.Equal(0, f.Jmc.TokenCount);
				Assert.Equal(mood.Unknown, f.Jmc.IsMessageTrained(Fixture.Junk[1]));
				Assert.NotNull(f.Connection.GetGlobalProperty("CREATION"));
			}
		}

		[Fact]
		public void WhiteAndBlackListSendersOverrideTheTokens()
		{
			using(Fixture f = new Fixture())
			{
				f.LearnAll();
				string junkSenders = Path.Combine(f.Folder, "Junk Senders.txt");
				// Of the two lines in the provider file, the first pass adds one entry, and the
				// second pass finds nothing new.
				File.WriteAllLines(junkSenders, new string[]{ "@work.example", "x" });
				BlockListManager lists = new BlockListManager(Path.Combine(f.Folder, "white.lst"), null,
					Path.Combine(f.Folder, "black.lst"), new FileBasedContactProvider(junkSenders));
				// The whitelisted address is the one that makes JunkLike enlisted, as the check
				// after reopening confirms.
				lists.White.AddContact("Deals@Spam.example");
				lists.White.persist();
				Assert.Equal(1, lists.Black.updateItemsUsingProvider());
				Assert.Equal(0, lists.Black.updateItemsUsingProvider());
				f.Jmc.setBlockList(lists);

				ClassifiedMessage junk = f.Jmc.classifyMessage(Fixture.JunkLike, ClassifyMethod.BNR);
				ClassifiedMessage good = f.Jmc.classifyMessage(Fixture.GoodLike, ClassifyMethod.BNR);
				// The list decides the class, while the probability still comes from the tokens,
				// which is why junk stays above 0.9 although it is classed Good.
				Assert.Equal(MessageClass.Good, junk.Class);
				Assert.Equal(BlockListType.whiteList, junk.IsInBlockList);
				Assert.True(junk.Propability > 0.9);
				Assert.Equal(MessageClass.Junk, good.Class);
				Assert.Equal(BlockListType.blackList, good.IsInBlockList);

				// On reopening without a provider, the persisted whitelist comes back but the
				// black list, which was only filled from the provider, is empty.
				lists = new BlockListManager(Path.Combine(f.Folder, "white.lst"), null, Path.Combine(f.Folder, "black.lst"), null);
				Assert.True(lists.White.isEnlisted(Fixture.JunkLike));
				Assert.Equal(0, lists.Black.Count);
			}
		}

		[Theory]
		[InlineData("12345678@numbers.example", "Hello there", "Sender IsMostlyNumbers")]
		[InlineData("news@letters.example", "To UNSUBSCRIBE click below", "Body ContainsWord(unsubscribe)")]
		[InlineData("news@letters.example", "You are unsubscribed now", null)]
		public void FeatureRulesFire(string from, string body, string feature)
		{
			// A controller over a fresh connection with no training is enough here, because
			// PARSEONLY only extracts tokens and features.
			JunkMessagesController jmc = new JunkMessagesController(new JCConnection(), null);
			ClassifiedMessage cm = jmc.classifyMessage(Fixture.Mail(from, "News", body), ClassifyMethod.PARSEONLY);
			ArrayList found = new ArrayList();
			// Only tokens from the FEATURES part count; word tokens from the body are ignored.
			foreach(classifyer token in cm.Analysis.Features)
				if(token.Part == messagePart.FEATURES)
					found.Add(token.Name);
			if(feature == null)
				Assert.Empty(found);
			else
				Assert.Contains(found.ToArray(), name => ((string)name).StartsWith(feature));
		}

		[Fact]
		public void ConditionsMissTheSenderWithoutDomainAndEndOnAnEmptyWord()
		{
			// A sender with no domain simply fails to match the domain condition.
			Assert.False(new SenderMatcher(null, new StartsWith("spam.")).doesMatch(Fixture.Mail("nobody", "News", "Hello")));
			// The match runs on a task, so if it never returns the test fails after five seconds
			// instead of hanging.
			System.Threading.Tasks.Task<bool> empty = System.Threading.Tasks.Task.Run(() => new ContainsWord("").doesMatch("word"));
			Assert.True(empty.Wait(5000));
		}
	}
}
