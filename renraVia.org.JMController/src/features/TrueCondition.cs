namespace renraVia.org.JMController.features
{
	/// <summary>
	/// Matches every value, null included.
	/// </summary>
	public class TrueCondition : Condition
	{
		public TrueCondition() : base("*")
		{
		}

		protected override bool doesMatchImp(string toMatch)
		{
			return true;
		}
	}
}
