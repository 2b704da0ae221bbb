namespace _veltavo.org.util
{
    /// <summary>
    /// No return value delegate.
    /// </summary>
    public delegate void WorkerDelegate();

    /// <summary>
    /// The different statuses a worker thread can be in.
    /// </summary>
    public enum WorkerStatus 
    {
        /// <summary>
        /// IDLE is the first member, so it is the default value.
        /// </summary>
        IDLE, RUNNING, PAUSING
    }

}
