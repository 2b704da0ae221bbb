/*
 * Reaches RenraViaDB's protected probability and rounding helpers through a subclass with fixed
 * message totals and checks them against worked values. It also checks that token counts stop at
 * zero, that the SQL creation script loads with the statements the server code calls, and that an
 * encrypted login survives a ConnectionInfo config string.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using _veltavo.org.Database.SQL;
using _veltavo.org.util;
using renraVia.org.JMController;
using renraVia.org.JMController.database;
using renraVia.org.JMController.database.renravia;
using Xunit;

namespace RenraVia.Tests.Part004
{
	public class DatabaseRulesTests
	{
		class Counts : TokenCount
		{
			/// <summary>
			/// The base constructor takes the bad count first, so this wrapper swaps the arguments
			/// to take the good count first.
			/// </summary>
			public Counts(int good, int bad) : base(bad, good) { }
		}

		/// <summary>
		/// The file database with given message counts, to reach the probability rules.
		/// </summary>
		class ProbeDB : RenraViaDB
		{
			public ProbeDB(int goodMessages, int badMessages)
			{
				// Sets the base's message totals; the probability tests use 20 good and 10 bad.
				_messageCount = new Counts(goodMessages, badMessages);
			}
			public double Graham(int good, int bad, int bias)
			{
				return calculateGrahamProbability(new Counts(good, bad), bias, 0.99, 0.4);
			}
			public double Robinson(int good, int bad)
			{
				return calculateProbabilityRobinson(new Counts(good, bad), 2, 0.99, 0.4);
			}
			public double Round(double value)
			{
				return roundToDatabasePrecision(value);
			}
		}

		[Theory]
		[InlineData(0, 0, 2, 0.4)]
		[InlineData(0, 3, 2, 0.99)]
		[InlineData(3, 0, 2, 0.01)]
		[InlineData(1, 3, 2, 0.75)]
		[InlineData(1, 3, 1, 0.3 / 0.35)]
		[InlineData(1, 3, -2, 0.6 / 0.65)]
		public void GrahamProbabilityWeighsByBias(int good, int bad, int bias, double expected)
		{
			// The expected values fit good = bias·good/20 and bad = bad/10 with p =
			// bad/(good+bad). For 1 good, 3 bad and bias 2 that is 0.3/(0.1+0.3) = 0.75. Bias -2
			// instead doubles the bad side: 0.6/(0.05+0.6).
			Assert.Equal(expected, new ProbeDB(20, 10).Graham(good, bad, bias), 6);
		}

		[Theory]
		[InlineData(3, 4, 0.4 / 0.7)]
		[InlineData(0, 2, (0.1 * 0.4 + 2 * 0.99) / 2.1)]
		[InlineData(6, 0, (0.1 * 0.4 + 6 * 0.01) / 6.1)]
		public void RobinsonBlendsRareOrOneSidedTokensTowardsEarlyProbability(int good, int bad, double expected)
		{
			// For 0 good and 2 bad the expected value blends the 0.99 limit, weighted by 2, with
			// 0.4, weighted by 0.1: (0.04+1.98)/2.1. For 3 good and 4 bad it is the bias-2 ratio
			// 0.4/(0.3+0.4) with no blending.
			Assert.Equal(expected, new ProbeDB(20, 10).Robinson(good, bad), 6);
		}

		[Theory]
		[InlineData(10, 10, 0.999, 0.95)]
		[InlineData(10, 10, 0.0001, 0.05)]
		[InlineData(10, 10, 0.5432, 0.54)]
		[InlineData(2, 1, 0.97, 0.9)]
		[InlineData(150, 100, 0.9999, 0.996)]
		[InlineData(150, 100, 0.12345, 0.123)]
		public void RoundToDatabasePrecisionFollowsMessageCount(int good, int bad, double value, double expected)
		{
			// Precision grows with the totals: at 10 and 10, values stay within 0.05 to 0.95 at
			// two decimals; at 2 and 1, 0.97 becomes 0.9; at 150 and 100, three decimals are kept
			// and the upper limit is 0.996.
			Assert.Equal(expected, new ProbeDB(good, bad).Round(value), 9);
		}

		[Fact]
		public void ForgettingMoreThanStoredStopsAtZero()
		{
			Counts counts = new Counts(1, 2);
			// Subtracting more than is stored clamps each count at zero instead of going negative.
			counts.GoodMINUS(3);
			counts.BadMINUS(5);
			Assert.Equal(0, counts.Good);
			Assert.Equal(0, counts.Bad);
		}

		static string Script
		{
			get{ return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "renravia.renravel"); }
		}

		[Fact]
		public void CreationScriptLoadsWithEveryProcedureSQLManagerCalls()
		{
			// Loading only parses the script file, so an unopened connection is enough.
			SQLScriptManager manager = new SQLScriptManager(new SqlConnection());
			manager.Load(Script, SQLDatabase.REQUIRED_DATABASE_SCRIPT_VERSION);
			Assert.True(manager.Version >= SQLDatabase.REQUIRED_DATABASE_SCRIPT_VERSION);
			string all = "";
			foreach(ScriptCommand command in manager.Commands)
			{
				// The script is split at GO lines, so no command may still contain one.
				Assert.DoesNotContain("\nGO", command.Text);
				all += command.Text;
			}
			foreach(string name in new string[]{ "PROCEDURE NewUserID", "PROCEDURE UpdateCounter", "PROCEDURE GetCounter",
				"PROCEDURE DeleteUserData", "PROCEDURE GetTokenCount", "PROCEDURE XMLQuery", "PROCEDURE XMLLearn",
				"TABLE MessageControl", "TABLE Info", "DATABASE renraViaDB" })
				Assert.Contains("CREATE " + name, all);
			// Asking for a script version far above what the file declares throws.
			Assert.Throws<Exception>(() => manager.Load(Script, new Version(99, 0)));
		}

		[Fact]
		public void StoredSqlLoginSurvivesTheConfigString()
		{
			Cypher cypher = new Cypher("key");
			ConnectionInfo info = new ConnectionInfo(SQLDatabase.TYPENAME, "server\\sql");
			info["uid"] = "sa";
			// The stored password contains "=" and ";", the characters the config string uses to
			// separate its parts, and it is encrypted before being stored.
			info["pwd"] = cypher.SimpleEncrypt("p=w;d");
			ConnectionInfo back = new ConnectionInfo(info.ConfigString);
			// The type name reads back as "MICROSOFT SQL SERVER", and the plain password never
			// appears in the config string.
			Assert.Equal("MICROSOFT SQL SERVER", back.Type);
			Assert.Equal("server\\sql", back.Instance);
			Assert.Equal("p=w;d", cypher.SimpleDecrypt(back["pwd"]));
			Assert.DoesNotContain("p=w", info.ConfigString);
		}
	}
}
