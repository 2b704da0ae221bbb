/*
 * Measures wall-clock time from DateTime.Now, either on an instance or through static START,
 * ELAPSED and STOP, which share one lazily created instance.
 */
using System;

namespace _veltavo.org.util
{
	/// <summary>
	/// Summary description for StoppWatch.
	/// </summary>
	public class StoppWatch
	{
		private static StoppWatch myWatch;
		private static StoppWatch Watch
		{
			get
			{
				if (myWatch == null)
				{
					myWatch = new StoppWatch();
				}
				return myWatch;
			}
		}

		public static void START ()
		{
			Watch.Start();
		}

		public static TimeSpan ELAPSED
		{
			get
			{
				return Watch.Elapsed;
			}
		}

		public static TimeSpan STOP ()
		{
			return Watch.Stop();
		}

		private DateTime _start;
		private DateTime _stop;
		public StoppWatch()
		{
		}
		public void Start ()
		{
			_start = DateTime.Now;
		}

		public TimeSpan Elapsed
		{
			get
			{
				// Before Start is called, _start is DateTime.MinValue, so the span is measured
				// from that value.
				return DateTime.Now - _start;
			}
		}

		/// <summary>
		/// Stop does not reset the start, so repeated calls all measure from the same Start.
		/// </summary>
		public TimeSpan Stop()
		{
			_stop = DateTime.Now;
			return _stop - _start;
		}

	}
}
