using System.Collections;

namespace _veltavo.org.messaging
{
	/// <summary>
	/// Summary description for IFolderManager.
	/// </summary>
	public interface IFolderManager
	{
		bool isFolderInList( string folder, string list );

		/// <summary>
		/// Returns a non-generic IList, so callers cast each element.
		/// </summary>
		IList getInboxFolders();

	}
}
