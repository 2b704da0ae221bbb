using System.Collections;

namespace _veltavo.org.util
{
	/// <summary>
	/// Hands queued items one by one to OnWork on the worker thread. Count includes the item being
	/// worked on, so the queue is empty only once that item is done.
	/// </summary>
	public class WorkQueue : Worker
	{
		private Queue _queue = new Queue();
		private int _inWork = 0;
		private int _cycleTime = 0;

		public event ProcessWorkQueueItem OnWork;

		public WorkQueue( string name ) : base( name )
		{
		}

		/// <summary>
		/// How long an emptied queue waits for more items before it goes idle.
		/// </summary>
		public int CycleTime
		{
			get { return _cycleTime; }
			set { _cycleTime = value; }
		}

		public int Count
		{
			get
			{
				lock ( _sync )
				{
					return _queue.Count + _inWork;
				}
			}
		}

		public void Enqueue( object item )
		{
			lock ( _sync )
			{
				_queue.Enqueue( item );
				wakeUp();
			}
		}

		protected override int IdleDelay
		{
			get { return _cycleTime; }
		}

		protected override bool hasWork()
		{
			return _queue.Count > 0;
		}

		protected override void work()
		{
			object item;
			int remaining;
			lock ( _sync )
			{
				item = _queue.Dequeue();
				remaining = _queue.Count;
				_inWork = 1;
			}
			try
			{
				if ( OnWork != null )
					OnWork( remaining, item );
			}
			finally
			{
				lock ( _sync )
				{
					_inWork = 0;
				}
			}
		}
	}
}
