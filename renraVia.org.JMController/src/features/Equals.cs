using System;
using renraVia.org.JMController.features;

namespace renraVia.org.JMController.features
{
	/// <summary>
	/// returns true if the string matches a pattern
	/// </summary>
	/// <remarks>
	/// Version 6.1.4 no change
	/// </remarks>
	public class Equals : Condition
	{
		public Equals(string conditionValue) : base(conditionValue)
		{
		}
		protected override bool doesMatchImp(string toMatch) {
			// A null input never matches. The comparison is ordinal and case-sensitive.
			if(toMatch == null) return false;
			return toMatch.Equals(_value);
		}
	}
}
