/*
 * Provides static helpers to find or kill processes by name, read the running assembly's location,
 * print collections, count newlines and read or write whole text files.
 */
using System;
using System.Collections;
using System.Text;
using System.Diagnostics;
using System.IO;

namespace _veltavo.org.util
{
	public class Helper
	{
		/// <summary>
		/// Returns true if there is at least one process with that name
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public static Boolean DoesProcessExists (System.String name)
		{
			Process[] processes = Process.GetProcesses ();
			bool exists = false;
			foreach (Process p in processes)
			{
				// ProcessName carries no file extension, so the name must be given without one;
				// the comparison ignores case.
				if (p.ProcessName.ToLower().Equals (name.ToLower()))
				{
					exists = true;
					break;
				}
			}
			return exists;
		}

		/// <summary>
		/// Kills every other process with that name; always returns false
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public static Boolean KillDuplicateProcesses (System.String name)
		{
			Process[] processes = Process.GetProcesses ();
			bool exists = false;
			Process me = Process.GetCurrentProcess ();
			foreach (Process p in processes)
			{
				// The current process is skipped by Id so the caller survives.
				if (p.Id != me.Id && p.ProcessName.ToLower().Equals (name.ToLower()))
				{
					p.Kill ();
				}
			}
			return exists;
		}

		public static void KillProcess (String name)
		{
			// Unlike KillDuplicateProcesses, this also kills the current process if its name
			// matches.
			Process[] processes = Process.GetProcessesByName (name);
			foreach (Process p in processes)
			{
				p.Kill ();
			}
		}

		public static string GetExecutingAssemblyLocation
		{
			get
			{
				System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly ();
				return assembly.Location;
			}
		}



		public static void collectionToConsole (ICollection col)
		{
			foreach (object o in col)
			{
				Console.WriteLine (o.ToString ());
			}
			Console.WriteLine ();
		}

		/// <summary>
		/// Counts only '\n', so "a\r\nb\n" gives 2 and a lone '\r' is not counted.
		/// </summary>
		public static int countReturns (string text)
		{
			int count = 0;
			foreach (char c in text)
			{
				if (c == '\n') count++;
			}
			return count;
		}


		/// <summary>
		/// writes a string into a textfile
		/// </summary>
		public static void StringToFile (String text, String fileName)
		{
			try
			{
				// FileMode.Create replaces any existing file.
				using (FileStream fs = new FileStream (fileName, FileMode.Create))
				using (StreamWriter w = new StreamWriter (fs))
				{
					w.Write (text);
					w.Flush ();
					w.Close ();
					fs.Close ();
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public static String TextFileToString (String fileName)
		{
			StringBuilder buffer = new StringBuilder ();
			try
			{
				// FileShare.Read lets other readers open the file meanwhile.
				using (FileStream fs = new FileStream (fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
				using (StreamReader r = new StreamReader (fs))
				{
					String s = null;
					while ((s = r.ReadLine ()) != null)
					{
						buffer.Append (s);
						// Every line, including the last, is followed by "\n\r", so "a\r\nb"
						// becomes "a\n\rb\n\r".
						buffer.Append ("\n\r");
					}
					r.Close ();
					fs.Close ();
				}
			}
			catch (Exception e)
			{
				throw e;
			}
			return buffer.ToString ();
		}
	}
}
