/*
 * Parses a fixed header block through LocalMessage and checks the indexer, the sender and
 * recipient properties, and the binary writeInto/createFrom round trip.
 */
using System.IO;
using _veltavo.org.messaging;
using Xunit;

namespace RenraVia.Tests.Part001
{
	public class MessageTests
	{
		const string Headers =
			"Received: from mail.example.org by mx.example.com with SMTP id 42;\r\n" +
			"\tTue, 3 Jan 2006 10:00:00 +0100\r\n" +
			"Received: from relay.example.net by mail.example.org; Tue, 3 Jan 2006 (envelope-from bounce@example.net)\r\n" +
			"From: \"J\u00fcrgen M\u00fcller\" <juergen@example.de>\r\n" +
			"To: you@example.com\r\n" +
			"Subject: Hello\r\n" +
			" world\r\n";

		[Fact]
		public void HeadersParse()
		{
			Message m = new LocalMessage(Headers, null, "body", null);
			// Folded dates are dropped, the envelope sender is kept.
			Assert.Equal(" from mail.example.org by mx.example.com with SMTP id 42 from relay.example.net by mail.example.org bounce@example.net", m["Received"]);
			// The indexer is expected to ignore case and to join the folded continuation line "
			// world", keeping the space after the colon.
			Assert.Equal(" Hello world", m["subject"]);
			// The quotes are dropped and the umlauts are expected to fold to plain letters:
			// "Jürgen Müller" gives "Jurgen Muller".
			Assert.Equal("Jurgen Muller <juergen@example.de>", m.From);
			Assert.Equal("juergen@example.de", m.FromAdress);
			Assert.Equal("you@example.com", m.To);
		}

		[Theory]
		[InlineData("\"Joe <x>\" <joe@x.org>", "joe@x.org")]
		[InlineData("joe@x.org (Joe)", "joe@x.org")]
		[InlineData("Joe Bloggs", "Joe Bloggs")]
		public void FromAdressExtraction(string from, string expected)
		{
			Assert.Equal(expected, new LocalMessage("From: " + from + "\r\n", null, null, null).FromAdress);
		}

		[Theory]
		[InlineData("plain", null)]
		[InlineData("same", "same")]
		[InlineData(null, "<p>html</p>")]
		[InlineData("plain", "<p>other</p>")]
		public void WriteIntoCreateFromRoundTrip(string body, string html)
		{
			Message m = new LocalMessage(Headers, null, body, html);
			MemoryStream stream = new MemoryStream();
			m.writeInto(new BinaryWriter(stream));
			stream.Position = 0;
			Message back = Message.createFrom(new BinaryReader(stream));

			// The SHA1 and Equals must survive the round trip. Each of the four cases covers a
			// body or HTML body that is null, the same, or different.
			Assert.Equal(m.GetSHA1(), back.GetSHA1());
			Assert.Equal(m, back);
			Assert.Equal(html, back.HTMLBody);
			// Unlike the indexer, Subject is expected without the leading space.
			Assert.Equal("Hello world", back.Subject);
			Assert.NotEqual(m.GetSHA1(), new LocalMessage(Headers, null, body + "!", html).GetSHA1());
		}
	}
}
