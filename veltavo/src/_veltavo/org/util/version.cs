namespace _veltavo.org.util 
{
	/// <summary>
	/// Summary description for DoCounter.
	/// </summary>
	public delegate void DoCounter(int position);
}


namespace _veltavo.org.util 
{
	/// <summary>
	/// Summary description for ProcessWorkQueueItem.
	/// </summary>
	public delegate void ProcessWorkQueueItem(int remaining, object obj);
}


namespace _veltavo.org.util 
{
    /// <summary>
    /// Summary description for Direction.
    /// </summary>
	public enum Direction
	{
		UP = 1,
		/// <summary>
		/// DOWN is derived from UP, giving -1, so the two always negate each other.
		/// </summary>
		DOWN = UP * -1
	}
}
