namespace _veltavo.org.util
{
	/// <summary>
	/// Summary description for Schedule.
	/// </summary>
	public delegate void ScheduleCallBack();
}
