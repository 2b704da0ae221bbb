// Stand-in for the product's update server: answers every request on 127.0.0.1 with the update
// document read from a file (the format the add-in's update check reads).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UpdateServer
{
	public class Program
	{
		/// <summary>
		/// UpdateServer PORT [DOCUMENT [HOSTNAME...]]: DOCUMENT defaults to update.xml beside the
		/// exe; each HOSTNAME (pointed at 127.0.0.1 in the hosts file) is answered as well.
		/// </summary>
		public static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: UpdateServer PORT [update.xml [HOSTNAME...]]");
				return 2;
			}
			string file = args.Length > 1 ? args[1]
				: Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "update.xml");
			string[] hostNames = new string[Math.Max(0, args.Length - 2)];
			Array.Copy(args, 2, hostNames, 0, hostNames.Length);
			HttpListener listener = Start(int.Parse(args[0]), file, hostNames);
			Console.WriteLine("Serving " + file + " on http://127.0.0.1:" + args[0] + "/");
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}

		/// <summary>
		/// Listens on 127.0.0.1:port (the listener matches requests by host name, so names that
		/// resolve there are added); each request gets the file's current content.
		/// </summary>
		public static HttpListener Start(int port, string file, params string[] hostNames)
		{
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			foreach (string name in hostNames)
				listener.Prefixes.Add("http://" + name + ":" + port + "/");
			listener.Start();
			new Thread(delegate()
			{
				while (listener.IsListening)
				{
					HttpListenerContext ctx;
					try { ctx = listener.GetContext(); }
					catch (Exception) { return; }
					Console.WriteLine(ctx.Request.HttpMethod + " " + ctx.Request.RawUrl);
					byte[] body = Encoding.ASCII.GetBytes(File.ReadAllText(file));
					ctx.Response.ContentType = "text/xml";
					ctx.Response.ContentLength64 = body.Length;
					ctx.Response.OutputStream.Write(body, 0, body.Length);
					ctx.Response.Close();
				}
			}) { IsBackground = true }.Start();
			return listener;
		}
	}
}
