using System;
using System.Threading;

namespace _veltavo.org.util
{
	/// <summary>
	/// A named background thread that runs work passes while there is work, pausing
	/// IntervalPauseTime ms after each, and raises OnBegin and OnIdle around a run of passes.
	/// </summary>
	public abstract class Worker
	{
		private string _name;
		private Thread _thread;
		private WorkerStatus _status = WorkerStatus.IDLE;
		private int _intervalPauseTime = 0;
		protected readonly object _sync = new object();

		public event WorkerDelegate OnBegin;
		public event WorkerDelegate OnIdle;

		protected Worker( string name )
		{
			_name = name;
		}

		public string Name
		{
			get { return _name; }
		}

		public WorkerStatus Status
		{
			get { return _status; }
		}

		public int IntervalPauseTime
		{
			get { return _intervalPauseTime; }
			set { _intervalPauseTime = value; }
		}

		/// <summary>
		/// Whether a pass is due; called under the lock.
		/// </summary>
		protected abstract bool hasWork();

		/// <summary>
		/// One pass; called outside the lock.
		/// </summary>
		protected abstract void work();

		/// <summary>
		/// How long to wait for new work before going idle.
		/// </summary>
		protected virtual int IdleDelay
		{
			get { return 0; }
		}

		protected void wakeUp()
		{
			lock ( _sync )
			{
				if ( _thread == null )
				{
					_thread = new Thread( new ThreadStart( run ) );
					_thread.Name = _name;
					_thread.IsBackground = true;
					_thread.Start();
				}
				Monitor.PulseAll( _sync );
			}
		}

		private void run()
		{
			while ( true )
			{
				lock ( _sync )
				{
					while ( !hasWork() )
						Monitor.Wait( _sync );
					_status = WorkerStatus.RUNNING;
				}
				raise( OnBegin );
				bool more = true;
				while ( more )
				{
					try
					{
						work();
					}
					catch ( Exception e )
					{
						Logger.log( _name, e );
					}
					if ( _intervalPauseTime > 0 )
						Thread.Sleep( _intervalPauseTime );
					lock ( _sync )
					{
						if ( !hasWork() && IdleDelay > 0 )
							Monitor.Wait( _sync, IdleDelay );
						more = hasWork();
						if ( !more )
							_status = WorkerStatus.IDLE;
					}
				}
				raise( OnIdle );
			}
		}

		private void raise( WorkerDelegate handler )
		{
			try
			{
				if ( handler != null )
					handler();
			}
			catch ( Exception e )
			{
				Logger.log( _name, e );
			}
		}
	}
}
