/*
 * Holds the four tokenizer switches that the controller builds from its settings; the tokenizer
 * reads them back, and AnalyzerSettingData packs them into a bit mask stored with each learned
 * message hash.
 */
using renraVia.org.JMController.classifying;

namespace renraVia.org.JMController.analysing
{
	/// <summary>
	/// How a message was tokenized: the highest token level and one bit per TokenizerTokeType in
	/// use. Stored with each learned message hash.
	/// </summary>
	public class TokenizerType
	{
		private bool _doubleTokens;
		private bool _degenerator;
		private bool _bnr;
		private bool _features;

		public TokenizerType(bool doubleTokens, bool degenerator, bool bnr, bool features)
		{
			_doubleTokens = doubleTokens;
			_degenerator = degenerator;
			_bnr = bnr;
			_features = features;
		}

		public bool UseDoubleTokens
		{
			get{ return _doubleTokens; }
		}

		public bool UseTokenDegenerator
		{
			get{ return _degenerator; }
		}

		public bool UseBNR
		{
			get{ return _bnr; }
		}

		public bool UseFeatures
		{
			get{ return _features; }
		}

		public TokenLevel Level
		{
			get{ return _doubleTokens ? TokenLevel.DoubleToken : TokenLevel.SingleToken; }
		}

		public int AnalyzerSettingData
		{
			get
			{
				// The Word bit is always set, so the mask is never zero; features, degenerator and
				// BNR each add their own bit, while double tokens show only through Level.
				int data = 1 << (int)TokenizerTokeType.Word;
				if(_features)
					data |= 1 << (int)TokenizerTokeType.SpamFeature;
				if(_degenerator)
					data |= 1 << (int)TokenizerTokeType.DegeneratedToken;
				if(_bnr)
					data |= 1 << (int)TokenizerTokeType.BNR;
				return data;
			}
		}

		public override string ToString()
		{
			// Lists every switch, for example "Level=SingleToken DoubleTokens=False
			// Degenerator=False BNR=False Features=True".
			return "Level=" + Level + " DoubleTokens=" + _doubleTokens + " Degenerator=" + _degenerator
				+ " BNR=" + _bnr + " Features=" + _features;
		}
	}
}
