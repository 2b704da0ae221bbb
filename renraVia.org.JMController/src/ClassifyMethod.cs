namespace renraVia.org.JMController
{
	/// <summary>
	/// The numeric values are fixed, so the order must not change if they are stored or compared as
	/// numbers.
	/// </summary>
	public enum ClassifyMethod
	{
		/// <summary>
		/// Message will only parsed. No classifying at all. 
		/// Used to preproccess and train spam messages.
		/// so the result may not be reliable!
		/// </summary>
		PARSEONLY = 0, 
		/// <summary>
		/// Message will  be parser and classifyed. Basis tokens are
		/// taken from probability of Paul Graham(1001 algorithm).
		/// Extended tokens (single word pairs) are given by the Robinson 
		/// probability test. The result is clearly better then the Graham test alone.
		/// </summary>
		BNR = 1, 
		/// <summary>
		/// Message will be parsed and classfyed. The tokens are taken
		/// first by the 300 tokens Graham test. Only if the probability
		/// is 30:70 or 40:60 additional (expensive) tokens (like triple-
		/// tokens or graham-method-on-graham-method) are taken into account.
		/// This method result the best results but consumes your systems power!
		/// </summary>
		FULL = 2 
	};
}
