using Perst;

namespace renraVia.org.JMController.database.renravia
{
	/// <summary>
	/// Summary description for IDRecord.
	/// </summary>
	public class IDRecord : Persistent
	{
		/// <summary>
		/// A single stored integer.
		/// </summary>
		public int ID;

		public IDRecord()
		{
		}
	}
}
