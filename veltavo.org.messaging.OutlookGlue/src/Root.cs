namespace _veltavo.org.messaging.OutlookGlue
{
	using System;
	
	/// <summary>
	/// This is Root Object, which keeps Index on Persistent Objects (_veltavo.org.messaging.OutlookGlue.ExtraFolderInfoRecord)
	/// </summary>
	public class Root : Perst.Persistent
	{
		/// <summary>
		/// Index over the persisted ExtraFolderInfoRecord entries, one per folder.
		/// </summary>
		internal Perst.Index dbIndex;

		public Root()
		{
		}
	}
}
