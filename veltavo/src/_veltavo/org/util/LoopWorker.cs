namespace _veltavo.org.util
{
	/// <summary>
	/// Runs OnWork once per newWork request; requests made during a pass give one more pass.
	/// </summary>
	public class LoopWorker : Worker
	{
		private bool _pending = false;

		public event WorkerDelegate OnWork;

		public LoopWorker( string name ) : base( name )
		{
		}

		public void newWork()
		{
			lock ( _sync )
			{
				_pending = true;
				wakeUp();
			}
		}

		protected override bool hasWork()
		{
			return _pending;
		}

		protected override void work()
		{
			lock ( _sync )
			{
				_pending = false;
			}
			if ( OnWork != null )
				OnWork();
		}
	}
}
