/*
 * Flags word tokens whose characters keep switching between classes (digits, upper case, lower
 * case, symbols, anything else), a sign of randomized text. For each single-level word token,
 * analyse counts those class changes. More than 3 changes sets the token's hapax probability to
 * the state's PROB80. For tokens longer than 10 characters, 5 to 9 changes or more than 9 changes
 * add a spamFeature for the message part. Probability values all come from the
 * featureEarlyPropabState passed to the constructor.
 */
using System;
using System.Collections;
using _veltavo.org.util;
using renraVia.org.JMController.database;
using renraVia.org.JMController.classifying;

namespace renraVia.org.JMController.analysing
{
    /// <summary>
    /// Checks the body and collect spamFeatures that has a strong spam evidence.
    /// <p><code>INTERESTINGTEXT</code> means the aim of this sentence is to perceive attention</p>
    /// <p><code>?>10 Numbers<10 Characters</code> : means the aim of this sentence was to pollute the evidence that a token has</p>
    /// </summary>
    /// <version>
    ///     v1.2 04/05/2006
    ///         <li>remove large tokens
    ///     v1.1 26/04/2006
    ///         <li>Ported to C#
    ///     v1.0
    /// </version>
    public class BodyTokenFeatureAnalyser
    {
        /// <summary>
        /// Supplies the probability constants (PROB80, PROB85, PROB95) used for hapax values and
        /// feature strengths.
        /// </summary>
        featureEarlyPropabState _state;
        public BodyTokenFeatureAnalyser(featureEarlyPropabState aState)
        {
            this._state = aState;
        }


        /// <summary>
        /// Analyses the spam or
        /// </summary>
        public IList analyse(IList tokens, messagePart part)
        {
            IList ret = new ArrayList();
            foreach (classifyer token in tokens)
            {
                if ((token.Level == TokenLevel.SingleToken) && (token.Type == TokenType.Word))
                {
                    string tokenStr =token.Name;
                    int randomLevel = countAlphaNumericChanges(tokenStr);
                    
                    // randomLevel is -1 for any token containing '.' or '-', so such tokens never
                    // meet these thresholds.
                    if (randomLevel > 3)
                    {
                        token.setHapaxProbability(_state.PROB80);
                    }
                    if (tokenStr.Length > 10)
                    {

                        if ((randomLevel > 4) && (randomLevel <= 9))
                        {
                            // The feature probability grows by 0.02 per change above 4. For
                            // example, 7 changes give randomLevelNorm 3, probability PROB85 + 0.06
                            // and the name "tf(RANDOMTEXT_7)", since randomLevelNorm + 4 equals
                            // randomLevel again.
                            int randomLevelNorm = randomLevel - 4;
                            double prop = (_state.PROB85 + (randomLevelNorm * 0.02));
                            ret.Add(new spamFeature("tf(RANDOMTEXT_" + (randomLevelNorm+4) + ")", part, prop));
                        }
                        else if (randomLevel > 9)
                        {
                            ret.Add(new spamFeature("tf(RANDOMTEXT_LARGE)", part, _state.PROB95));
                        }
                    }
					// Truncation comes after the counting, so the change count and the length
					// checks use the full name.
					if (tokenStr.Length > 48)
					{
						token.trancateNameTo48();
					}
                }
            }
            return ret;
        }

        /// <summary>
        /// Maps a character to a class: digit 1, upper case 2, lower case 3, Unicode symbol 4, and
        /// -1 for everything else, such as whitespace and punctuation.
        /// </summary>
        private int getRandomType(char c)
        {
            if (char.IsDigit(c))
                return 1;
            if (char.IsUpper(c))
                return 2;
            if (char.IsLower(c))
                return 3;
            if (char.IsSymbol(c))
                return 4;
            return -1;
        }

        /// <summary>
        /// The starting type is taken from the first character, so that character adds no change by
        /// itself. For example, "aB3c" gives lower, upper (1), digit (2), lower (3), so 3 changes.
        /// An empty string makes val[0] throw.
        /// </summary>
        private int countAlphaNumericChanges(string val)
        {
            int count = 0;
            int randomtype = getRandomType(val[0]);
            int lastType = randomtype;
            foreach (char c in val)
            {
                // A dot or hyphen anywhere ends the scan at once with -1, whatever count was
                // reached so far.
                if ((c == '.') || (c=='-'))
                    return -1;
                int type = getRandomType(c);
                if (type != lastType)
                {
                    lastType = type;
                    count++;
                }
            }
            return count;
        }
        
        public static string VERSION = "1.2";
    }
}
