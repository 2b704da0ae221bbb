/*
 * Token kinds with fixed values; classifying.TokenType reuses the first four by cast.
 */
namespace renraVia.org.JMController.analysing
{
	public enum TokenizerTokeType
	{	
		Word = 0,
		SpamFeature = 1,
		DegeneratedToken= 2,
		BNR = 3,
		HashedTokens=4
	}
}
