/*
 * Token categories whose integer values come from the matching TokenizerTokeType members, so
 * casting between the two enums keeps meaning; HashedTokens has no counterpart here.
 */
using System;

using renraVia.org.JMController.analysing;

namespace renraVia.org.JMController.classifying
{
	/// <summary>
	/// Description of Type
	/// </summary>
	public enum TokenType 
	{  
		Word	= (int)TokenizerTokeType.Word, 
		SpamFeature		= (int)TokenizerTokeType.SpamFeature, 
		DegeneratedToken= (int)TokenizerTokeType.DegeneratedToken,
		BNR				= (int)TokenizerTokeType.BNR
	};
}
