using System.Collections;

namespace renraVia.org.JMController.compute
{
	/// <summary>
	/// Combines the probabilities of a collection of tokens (classifyer or double values) into
	/// the probability of the message.
	/// </summary>
	public abstract class Calculator
	{
		public double compute(ICollection values)
		{
			return doComputeDoubles(values);
		}

		protected abstract double doComputeDoubles(ICollection values);
	}
}
