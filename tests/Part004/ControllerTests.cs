using System.Collections;
using System.IO;
using System.Linq;
using _veltavo.org.messaging;
using renraVia.org.JMController;
using renraVia.org.JMController.blockList;
using renraVia.org.JMController.classifying;
using renraVia.org.JMController.database;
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
				Assert.True(junk.Propability > 0.9);
				Assert.Equal(MessageClass.Good, good.Class);
				Assert.True(good.Propability < 0.1);
				Assert.NotEmpty(junk.Analysis.Final);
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
				Assert.False(f.Jmc.learnGood(f.Jmc.classifyMessage(m, ClassifyMethod.PARSEONLY)));
				Assert.Equal(1, f.Jmc.GoodMessagesCount);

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
				f.Jmc.UseDoubleTokens = true;
				ClassifiedMessage cm = f.Jmc.classifyMessage(Fixture.Junk[0], ClassifyMethod.PARSEONLY);
				f.Jmc.learnJunk(cm);
				Assert.True(f.Jmc.forget(cm));

				Assert.Equal(0, f.Jmc.JunkMessagesCount);
				Assert.Equal(mood.Unknown, f.Jmc.IsMessageTrained(Fixture.Junk[0]));
				Assert.False(f.Jmc.forget(cm));
				foreach(classifyer token in f.Jmc.classifyMessage(Fixture.Junk[0], ClassifyMethod.BNR).Tokens)
					Assert.Equal(0, token.AppearesInMessages);
			}
		}

		[Fact]
		public void FileDatabaseKeepsDataAfterReopenAndCreateNewEmptiesIt()
		{
			using(Fixture f = new Fixture())
			{
				f.LearnAll();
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
				File.WriteAllLines(junkSenders, new string[]{ "@work.example", "x" });
				BlockListManager lists = new BlockListManager(Path.Combine(f.Folder, "white.lst"), null,
					Path.Combine(f.Folder, "black.lst"), new FileBasedContactProvider(junkSenders));
				lists.White.AddContact("Deals@Spam.example");
				lists.White.persist();
				Assert.Equal(1, lists.Black.updateItemsUsingProvider());
				Assert.Equal(0, lists.Black.updateItemsUsingProvider());
				f.Jmc.setBlockList(lists);

				ClassifiedMessage junk = f.Jmc.classifyMessage(Fixture.JunkLike, ClassifyMethod.BNR);
				ClassifiedMessage good = f.Jmc.classifyMessage(Fixture.GoodLike, ClassifyMethod.BNR);
				Assert.Equal(MessageClass.Good, junk.Class);
				Assert.Equal(BlockListType.whiteList, junk.IsInBlockList);
				Assert.True(junk.Propability > 0.9);
				Assert.Equal(MessageClass.Junk, good.Class);
				Assert.Equal(BlockListType.blackList, good.IsInBlockList);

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
			JunkMessagesController jmc = new JunkMessagesController(new JCConnection(), null);
			ClassifiedMessage cm = jmc.classifyMessage(Fixture.Mail(from, "News", body), ClassifyMethod.PARSEONLY);
			ArrayList found = new ArrayList();
			foreach(classifyer token in cm.Analysis.Features)
				if(token.Part == messagePart.FEATURES)
					found.Add(token.Name);
			if(feature == null)
				Assert.Empty(found);
			else
				Assert.Contains(found.ToArray(), name => ((string)name).StartsWith(feature));
		}
	}
}
