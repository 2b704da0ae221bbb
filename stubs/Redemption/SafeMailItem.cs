// Stand-in for the safe mail item wrapper (Redemption): reads a mail's body, HTML body, sender,
// recipients and MAPI properties (e.g. the transport headers) from the mail client's item.
using System.Collections;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace Redemption
{
	public interface SafeMailItem
	{
		object Item { get; set; }

		string Body { get; }

		string HTMLBody { get; }

		string SenderName { get; }

		string To { get; }

		string CC { get; }

		string BCC { get; }

		/// <summary>
		/// The MAPI property with that tag, e.g. 0x007D001E for the transport headers; null when unset.
		/// </summary>
		object get_Fields( int PropTag );
	}

	public class SafeMailItemClass : SafeMailItem
	{
		private Outlook.MailItem _item;

		public object Item
		{
			get { return _item; }
			set { _item = (Outlook.MailItem) value; }
		}

		public string Body
		{
			get { return _item.Body; }
		}

		public string HTMLBody
		{
			get { return _item.HTMLBody; }
		}

		public string SenderName
		{
			get { return _item.SenderName; }
		}

		public string To
		{
			get { return _item.To; }
		}

		public string CC
		{
			get { return _item.CC; }
		}

		public string BCC
		{
			get { return _item.BCC; }
		}

		public object get_Fields( int PropTag )
		{
			return ( (IDictionary) _item.MAPIOBJECT )[PropTag];
		}
	}

	/// <summary>
	/// A message of the safe wrapper's own kind; the stand-in store holds none.
	/// </summary>
	public class MessageItem
	{
	}
}
