/*
 * Negates a wrapped condition and passes the case setting and cloning through to it, so a clone
 * stays inverted.
 */
namespace renraVia.org.JMController.features
{
	/// <summary>
	/// Matches where the wrapped condition does not.
	/// </summary>
	public class InvertCondition : Condition
	{
		private Condition _condition;

		public InvertCondition(Condition condition) : base("!" + condition)
		{
			_condition = condition;
		}

		public override bool CaseSensitive
		{
			get{ return _condition.CaseSensitive; }
			// This wrapper's own field stays true, so its doesMatch passes the string unchanged
			// and the wrapped condition lowers it.
			set{ _condition.CaseSensitive = value; }
		}

		protected override bool doesMatchImp(string toMatch)
		{
			return !_condition.doesMatch(toMatch);
		}

		public override Condition Clone(string conditionValue)
		{
			return new InvertCondition(_condition.Clone(conditionValue));
		}

		public override string ToString()
		{
			return "Not " + _condition;
		}
	}
}
