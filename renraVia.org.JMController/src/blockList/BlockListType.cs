namespace renraVia.org.JMController.blockList
{
	/// <summary>
	/// Selects how the address list acts in the last classification step; none turns the check off.
	/// </summary>
	public enum BlockListType
	{ 
		/// <summary>
		/// Addresses on the Whitelist will be marked as good
		/// message. That means the message will be classifed as usual,
		/// save the last step. There the code checks if there are address
		/// of this list.
		/// </summary>
		whiteList,
		/// <summary>
		/// Addresses on thise blacklist will be marked as bad
		/// message. That means the message will be classifed as usual,
		/// save the last step. There the code checks if there are address
		/// of this list.
		/// </summary>
		blackList,
		/// <summary>
		/// No addresses to check. Disable the addresslist.
		/// </summary>
		none 
	};
}
