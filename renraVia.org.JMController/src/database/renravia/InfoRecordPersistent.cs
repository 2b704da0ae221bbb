using System;
using Perst;

namespace renraVia.org.JMController.database.renravia
{
	/// <summary>
	/// Summary description for InfoRecordPersistent.
	/// </summary>
	[Serializable]
	public class InfoRecordPersistent : Persistent
	{
		/// <summary>
		/// Both are plain strings stored by Perst.
		/// </summary>
		internal string info;
		internal string infoLong;

		public InfoRecordPersistent(){
		}
	}
}
