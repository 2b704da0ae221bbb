namespace renraVia.org.JMController
{
	/// <summary>
	/// NotClassifyed is the default value, so an unset field reads as not yet classified.
	/// </summary>
	public enum MessageClass
	{
		/// <summary>
		/// The Message state has not been determined yet.
		/// </summary>
		NotClassifyed,

		/// <summary>
		/// The message is rather good.
		/// </summary>
		Good,

		/// <summary>
		/// Proposal for the user, that the message is good.
		/// </summary>
		PossibleGood, 

		/// <summary>
		/// The message is uncertain. More Training is required.
		/// </summary>
		Uncertain,

		/// <summary>
		/// Proposal for the user, that the message is bad.
		/// </summary>
		PossibleJunk, 

		/// <summary>
		/// The message is rather bad.
		/// </summary>
		Junk, 

		/// <summary>
		/// Message is not known on the server
		/// </summary>
		NotReqognized,
		
		/// <summary>
		/// Wrong classifyed by the user. 
		/// </summary>
		WrongClassifyed,

		/// <summary>
		/// Internal state for strange errors.
		/// </summary>
		NULL 
	}
}
