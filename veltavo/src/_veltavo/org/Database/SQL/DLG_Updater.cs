namespace _veltavo.org.Database.SQL
{
	/// <summary>
	/// Summary description for DLG_Updater.
	/// </summary>
	public delegate void DLG_CommandSubmitted( ScriptCommand command, string answer );
}
