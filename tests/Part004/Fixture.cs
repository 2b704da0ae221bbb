/*
 * Sets up a token database for tests: each instance makes its own temp folder, opens a
 * JCConnection on the file token.storage inside it and puts a JunkMessagesController over that
 * connection. The static mails give three junk and three good samples, plus one new mail
 * resembling each set. LearnAll trains the controller on the six samples, and Dispose closes the
 * connection and removes the folder.
 */
using System;
using System.IO;
using _veltavo.org.messaging;
using renraVia.org.JMController;
using renraVia.org.JMController.database;

namespace RenraVia.Tests.Part004
{
	/// <summary>
	/// A file token database in a fresh temp folder, opened as the program opens it, with a
	/// controller on it and a few junk and good messages.
	/// </summary>
	public class Fixture : IDisposable
	{
		/// <summary>
		/// A new Guid per instance (format N, 32 hex digits) keeps instances apart, so no two share
		/// a database file.
		/// </summary>
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "p004-" + Guid.NewGuid().ToString("N"));
		public JCConnection Connection;
		public JunkMessagesController Jmc;

		public static readonly Message[] Junk = {
			Mail("offers@cheap-pills.example", "Cheap pills offer", "Buy cheap pills now, viagra discount offer, click here to order"),
			Mail("sales@deals.example", "Discount viagra", "Best discount on viagra and cheap pills, order today"),
			Mail("promo@winner.example", "You are a winner", "Claim your prize now, cheap offer, click here")
		};
		public static readonly Message[] Good = {
			Mail("alice@work.example", "Project meeting tomorrow", "Hi team, the project meeting is tomorrow at ten. Please bring the report and agenda."),
			Mail("bob@work.example", "Report draft", "Hello, attached is the draft report for the project review. Regards, Bob"),
			Mail("carol@work.example", "Agenda for review", "The review agenda: budget, schedule, report. See you at the meeting.")
		};
		/// <summary>
		/// JunkLike reuses junk vocabulary (cheap, viagra, pills, click here, discount), and
		/// GoodLike reuses good vocabulary (meeting, report, project).
		/// </summary>
		public static readonly Message JunkLike = Mail("deals@spam.example", "Cheap viagra offer", "Order cheap viagra pills now, click here for discount");
		public static readonly Message GoodLike = Mail("dave@work.example", "Meeting about the report", "Hi, can we discuss the project report at the meeting tomorrow? Regards");

		public static Message Mail(string from, string subject, string body)
		{
			return new LocalMessage("From: " + from + "\r\nTo: me@home.example\r\n", subject, body, null);
		}

		public Fixture()
		{
			Directory.CreateDirectory(Folder);
			Open();
		}

		public string DatabaseFile
		{
			get{ return Path.Combine(Folder, "token.storage"); }
		}

		public void Open()
		{
			Connection = new JCConnection();
			// A false result from open stops construction with an exception, so Connection is
			// never left half open.
			Assert(Connection.open(new ConnectionInfo("RENRAVIA", DatabaseFile), false, false));
			Jmc = new JunkMessagesController(Connection, null);
		}

		public void LearnAll()
		{
			foreach(Message m in Junk)
				Jmc.learnJunk(Jmc.classifyMessage(m, ClassifyMethod.PARSEONLY));
			foreach(Message m in Good)
				Jmc.learnGood(Jmc.classifyMessage(m, ClassifyMethod.PARSEONLY));
		}

		static void Assert(bool ok)
		{
			if(!ok)
				throw new Exception("token database did not open");
		}

		public void Dispose()
		{
			// The connection closes before the delete so the database file is released; a delete
			// that still fails is swallowed and does not fail the test.
			Connection.Close();
			try { Directory.Delete(Folder, true); } catch { }
		}
	}
}
