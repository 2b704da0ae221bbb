using System;
using renraVia.org.JMController.database;


namespace renraVia.org.JMController.features
{
	/// <summary> Determines if a String contains a given value.  The String is not case-sensitive.
	/// 
	/// </summary>
	public class ContainsCondition : Condition
	{
		public ContainsCondition(System.String conditionValue):base(conditionValue)
		{
		}
		
		protected override bool doesMatchImp(System.String toMatch)
		{
			if (toMatch == null)
				return false;
			
			// The search uses IndexOf with the current culture. This override does not look at
			// CaseSensitive itself.
			return toMatch.IndexOf(_value) > - 1;
		}
		
        /// <param name="args">the command line arguments
        /// </param>
        [STAThread]
        public static void  Main(System.String[] args)
        {
            ContainsCondition docContains = new ContainsCondition(" in");
            System.Console.Out.WriteLine(docContains.doesMatch("in diesem test is hallo gesagt"));
            Condition clone = docContains.Clone("new");
            System.Console.Out.WriteLine(clone.GetType());
            System.Console.Out.WriteLine(clone);
        }
    }
}
