/*
 * A Condition that matches strings in which more than 49 percent of the characters are digits.
 */
using System;
using renraVia.org.JMController.database;


namespace renraVia.org.JMController.features
{
	public class IsMostlyNumbers : Condition
	{
		public IsMostlyNumbers():base("***mostlyNumbers***")
		{
		}
		protected override bool doesMatchImp(System.String toMatch)
		{
			if (toMatch == null)
				return false;
            int n = 0;
            for (int i = 0; i < toMatch.Length; i++)
            {
                char c = toMatch[i];
                if (char.IsDigit(c))
                {
                    n++;
                }
            }
            // For example, "12ab3" gives 100 / 5 * 3 = 60 and matches, "12ab" gives 50 and
            // matches, and "1ab" gives about 33 and does not. An empty string gives NaN, which
            // fails the comparison.
            double prozent = 100.0 / toMatch.Length * n;
            return prozent > 49;
            
		}

        public override Condition Clone(string conditionValue)
        {
            // The argument is ignored; the clone keeps this condition's own marker value.
            return base.Clone(this._value);
        }

        [STAThread]
        public static void  Main(System.String[] args)
        {
            Condition dc = new InvertCondition(new IsMostlyNumbers());
            dc.CaseSensitive = false;
            System.Console.Out.WriteLine(dc.doesMatch("aaa"));
        }
	}
}
