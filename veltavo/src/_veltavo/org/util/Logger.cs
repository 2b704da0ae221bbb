/*
 * Writes timestamped lines to a log file through one shared Logger. It is created on first use
 * under the local application data folder, unless initNewLogger has set another. Each instance
 * opens a new file named with its creation ticks and flushes after every line. Failures are shown
 * in a message box instead of being thrown.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace _veltavo.org.util
{
	public class Logger
	{
		FileStream fileStream;
		StreamWriter tw;
		DateTime _lastDateTime=new DateTime(0);

		static Logger myLogger = null;

		public static void log(string message)
		{
			Loging.logText(message);
		}
		public static void log(String message, Exception e)
		{
			Loging.logText(message,e);
		}
		public static void initNewLogger(String name, String root)
		{
			Logger old = myLogger;
			myLogger = new Logger(name, root);
			// The replaced logger's file is closed.
			if (old != null)
				old.close();
		}
		public static Logger Loging
		{
			get
			{
				if (myLogger == null)
				{
					myLogger = new Logger("veltavo.org.Logger",Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)+"\\veltavo.org\\");
				}
				return myLogger;
			}
		}
		public Logger(string name, string root)
		{
			try
			{
				if (!Directory.Exists(root))
					Directory.CreateDirectory(root);

				String filename = root+name+"_"+DateTime.Now.Ticks+".log";
				fileStream = new FileStream(filename, FileMode.Create);
				tw = new StreamWriter(fileStream);
			}
			catch(Exception e)
			{
				MessageBox.Show ("Logger Error\n"+e.Message+"\n"+e.StackTrace+"\n"+e.Source+"\nName="+name);
			}
		}

		public void logText(string text,Exception e)
		{
			logText(text+"\n"+e.Message+"\n"+e.StackTrace+"\n"+e.Source);
		}
		public void logText(string text)
		{
			if (text == null)
				return;
			lock(this)
			{
				try
				{
					DateTime now=DateTime.Now;
					// Writes the full date when the day of the month differs from the last
					// entry's. The first entry compares against day 1, so it gets the full date
					// unless today is the first.
					if(_lastDateTime.Day != now.Day)
						tw.WriteLine("["+DateTime.Now+"] "+text);
					else
						tw.WriteLine("["+DateTime.Now.ToLongTimeString()+"] "+text);

					_lastDateTime=now;
					tw.Flush();
				}
				catch(Exception e)
				{
					MessageBox.Show ("Logger Error\n"+e.Message+"\n"+e.StackTrace+"\n"+e.Source+"\nLogText="+text);
				}
			}
		}
		public void close()
		{
			lock(this)
			{
				if (fileStream != null)
				{
					fileStream.Close();
					fileStream=null;
				}
			}
		}

	}
}
