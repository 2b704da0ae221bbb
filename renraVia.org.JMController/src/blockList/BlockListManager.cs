namespace renraVia.org.JMController.blockList
{
	/// <summary>
	/// The white list (trusted senders) and black list (blocked senders), each with the provider
	/// that can fill it.
	/// </summary>
	public class BlockListManager
	{
		private contactList _white;
		private contactList _black;

		public BlockListManager(string whiteListFile, contactItemsProvider whiteProvider,
			string blackListFile, contactItemsProvider blackProvider)
		{
			_white = new contactList(whiteListFile, whiteProvider);
			_black = new contactList(blackListFile, blackProvider);
		}

		public contactList White
		{
			get{ return _white; }
			set{ _white = value; }
		}

		public contactList Black
		{
			get{ return _black; }
			set{ _black = value; }
		}
	}
}
