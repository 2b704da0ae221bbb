using System;

namespace renraVia.org.JMController.features
{
	/// <summary>
	/// returns true if the sender string matches a pattern
	/// </summary>
	/// <remarks>
	/// Version 6.1.4 no change
	/// </remarks>
	public class StartsWith : Condition
	{
		public StartsWith(string conditionValue) : base(conditionValue)
		{
		}
		protected override bool doesMatchImp(string toMatch) {
			return toMatch != null && toMatch.StartsWith(_value);
		}
	}
}
