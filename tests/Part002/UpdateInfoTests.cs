/*
 * Starts a throwaway HTTP server on a free loopback port and lets UpdateInfo fetch an update
 * notice from it. The test then checks the parsed version, the critical flag, the change list and
 * a round trip through ToXML. The server thread answers exactly one request, which is the single
 * fetch the constructor makes.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;
using renraVia.org.calleLio.update;

namespace RenraVia.Tests.Part002
{
	public class UpdateInfoTests
	{
		/// <summary>
		/// The notice is fetched from the address stored under one spelling and read under the
		/// other, and survives its XML form.
		/// </summary>
		[Fact]
		public void UpdateNoticeIsFetchedComparedAndKeptAsXml()
		{
			// Binding to port 0 makes the system pick a free port; the listener is stopped at once
			// so HttpListener can take that port.
			TcpListener free = new TcpListener( IPAddress.Loopback, 0 );
			free.Start();
			int port = ( (IPEndPoint)free.LocalEndpoint ).Port;
			free.Stop();
			HttpListener server = new HttpListener();
			server.Prefixes.Add( "http://127.0.0.1:" + port + "/" );
			server.Start();
			// The thread serves one request and then closes the response, so any later request
			// goes unanswered.
			new Thread( delegate()
			{
				HttpListenerContext ctx = server.GetContext();
				byte[] doc = Encoding.ASCII.GetBytes( "<renravia><version type=\"CRITICAL\"><major>2</major><minor>1</minor><build>0</build><revision>3</revision>"
					+ "<message>Faster</message><changes title=\"New\"><change type=\"fix\">Crash on start</change></changes></version></renravia>" );
				ctx.Response.OutputStream.Write( doc, 0, doc.Length );
				ctx.Response.Close();
			} ).Start();

			// The server is stopped right after construction and the assertions follow, so the
			// constructor must have finished its fetch before it returns.
			UpdateInfo info = new UpdateInfo( new Version( 2, 0, 0, 0 ), "http://127.0.0.1:" + port + "/update.xml" );
			server.Stop();

			Assert.Null( info.Exception );
			Assert.True( info.HasUpdate );
			Assert.True( info.IsCritical );
			Assert.Equal( new Version( 2, 1, 0, 3 ), info.Version );
			// Each change is rendered as type, a colon, the text and a newline, so the one fix
			// entry gives "fix:Crash on start\n".
			Assert.Equal( "fix:Crash on start\n", info.Changes );
			UpdateInfo kept = new UpdateInfo( info.ToXML() );
			Assert.Equal( info.Version, kept.Version );
			Assert.Equal( "Faster", kept.Message );
		}
	}
}
