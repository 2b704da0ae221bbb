namespace _veltavo.org.util
{
	/// <summary>
	/// Counts a position one step per pass towards Max (Direction.UP) or 0 (Direction.DOWN),
	/// reporting each new position to OnWork.
	/// </summary>
	public class ContDownWorker : Worker
	{
		private int _max = 0;
		private int _position = 0;
		private Direction _direction = Direction.UP;

		public event DoCounter OnWork;

		public ContDownWorker( string name ) : base( name )
		{
		}

		public int Max
		{
			get { return _max; }
			set { _max = value; }
		}

		public Direction Direction
		{
			get { return _direction; }
			set { _direction = value; }
		}

		public bool IsOnMaxPosition
		{
			get { return _position >= _max; }
		}

		public void newWork()
		{
			wakeUp();
		}

		protected override bool hasWork()
		{
			return _direction == Direction.UP ? _position < _max : _position > 0;
		}

		protected override void work()
		{
			int position;
			lock ( _sync )
			{
				if ( !hasWork() )
					return;
				_position += (int)_direction;
				position = _position;
			}
			if ( OnWork != null )
				OnWork( position );
		}
	}
}
