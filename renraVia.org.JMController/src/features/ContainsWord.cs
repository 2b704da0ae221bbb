using System;
using renraVia.org.JMController.database;


namespace renraVia.org.JMController.features
{
	/// <summary> Determines if a String contains a given value.  The String is not case-sensitive.
	/// 
	/// </summary>
	public class ContainsWord : ContainsCondition
	{
		public ContainsWord(System.String conditionValue):base(conditionValue)
		{
		}
		
		/// <summary>
		/// Matches _value only where it is not directly touching letters on either side; digits and
		/// punctuation count as word boundaries.
		/// </summary>
		protected override bool doesMatchImp(System.String toMatch)
		{
            bool match = false; ;
            if (toMatch == null)
				return false;

            int index = toMatch.IndexOf(_value);
            while ((index > -1) && (!match))
            {
                bool charBefore = true;
                bool charAfter = true;

                if (index == 0)
                {
                    charBefore = false;
                }
                else
                {
                    char c = toMatch[index-1];
                    charBefore = Char.IsLetter(c);
                }

                if (index + _value.Length == toMatch.Length)
                {
                    charAfter = false;
                }
                else
                {
                    char c = toMatch[index + _value.Length];
                    charAfter = Char.IsLetter(c);
                }

                if ( (!charBefore) && (!charAfter))
                {
                    match = true;
                }
                else
                {
                    // When an occurrence is inside a word, the search goes on after it, so "inx
                    // in" still matches "in".
                    // An empty value moves on one character, up to the end.
                    index = index < toMatch.Length ? toMatch.IndexOf(_value, index + Math.Max(_value.Length, 1)) : -1;
                }
            
            }
            return match;
		}
        /// <param name="args">the command line arguments
        /// </param>
        [STAThread]
        public static void  Main(System.String[] args)
        {
            ContainsWord containsWord = new ContainsWord("in");
            containsWord.CaseSensitive = false;
            System.Console.Out.WriteLine(containsWord.doesMatch(" In d door diesem testhallo is hallo gesagt is inx"));
            
        }
    }
}
