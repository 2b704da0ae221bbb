namespace renraVia.org.JMController.classifying
{
	/// <summary>
	/// The part of a message a token was taken from; FEATURES holds the tokens the feature
	/// rules produce.
	/// </summary>
	public enum messagePart
	{
		HEADER,
		SUBJECT,
		BODY,
		HTML,
		FEATURES
	};
}
