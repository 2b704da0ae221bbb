using System;

using renraVia.org.JMController.database;

namespace renraVia.org.JMController.classifying
{
	/// <summary>
	/// A classifyer-word is a stand-alone word that gives some clue about the spam or non-spam status
	/// of a message. In the literature, such classifiers are also often referred to as tokens, features or probabilistic events.
	/// While most tokens are words, some tokens may include compound phrases or words that have 
	/// been preprocessed by a stemming program or desensitization program.
	/// </summary>
	
	[Serializable]
	public class spamFeature : classifyer
    {
		#region Constructors
		/// <summary>
		/// Default early probability is 0.99, and the message part is FEATURES.
		/// </summary>
		public spamFeature(String name)
			: base(TokenLevel.SingleToken, TokenType.SpamFeature, name, messagePart.FEATURES, 0.99)
		{
		}

		public spamFeature(String token, messagePart part)
			: base(TokenLevel.SingleToken, TokenType.SpamFeature, token, part, 0.99)
        {
        }

		public spamFeature(String token, messagePart part, double earlyProb)
			: base(TokenLevel.SingleToken, TokenType.SpamFeature, token, part, earlyProb)
		{
        }

		public spamFeature(String token, double earlyProb)
			: base(TokenLevel.SingleToken, TokenType.SpamFeature, token, messagePart.FEATURES, earlyProb)
		{
        }
		#endregion

		#region Methods
		/// <summary>
		/// Fixed bias of -2 used for all spam features.
		/// </summary>
		public override int BIAS
		{
			get{ return -2; }
		}

		/// <summary>
		/// Precision is kept just below 1 so the probability never reaches full certainty.
		/// </summary>
		public override double PRECISION
		{
			get{ return 0.999999; }
		}
		#endregion
    }
}
