using System.Collections;
using _veltavo.org.messaging;

namespace renraVia.org.JMController.blockList
{
	/// <summary>
	/// Summary description for contactItemsProvider.
	/// </summary>
	public abstract class contactItemsProvider
	{
		/// <summary>
		/// Returns the contact entries that the block list draws on.
		/// </summary>
		public abstract IList getItems();
	}
}
