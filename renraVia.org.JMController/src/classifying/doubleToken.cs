/*
 * A classifyer of level DoubleToken and type Word whose name is two token names joined by a space,
 * or a given string.
 */
using System;
using renraVia.org.JMController.database;
using _veltavo.org.util;

namespace renraVia.org.JMController.classifying
{
    [Serializable()] 
    public class doubleToken : classifyer
	{
		public doubleToken(classifyer A, classifyer B, messagePart part)
            :base(TokenLevel.DoubleToken, TokenType.Word, A.Name+" "+B.Name,part)
		{
		}

		public doubleToken(string token ,messagePart part)
			:base(TokenLevel.DoubleToken,TokenType.Word,token,part)
		{
		}
	}
}
