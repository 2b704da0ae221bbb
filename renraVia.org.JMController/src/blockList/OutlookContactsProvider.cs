/*
 * Supplies contact items by returning the contact e-mail list of the session passed to the
 * constructor.
 */
using System.Collections;
using _veltavo.org.messaging;

namespace renraVia.org.JMController.blockList
{
	/// <summary>
	/// Summary description for OutlookContactsProvider.
	/// </summary>
	public class OutlookContactsProvider  : contactItemsProvider
	{
		private Session _session;
		public OutlookContactsProvider(Session session)
		{
			_session = session;
		}
		public override IList getItems(){
			return _session.getContactsEmails();
		}
	}
}
