using System;
using renraVia.org.JMController.database;

namespace renraVia.org.JMController.classifying
{
	/// <summary>
	/// The probability calculated for a token together with the counts it was calculated from.
	/// </summary>
	[Serializable]
	public class ClassifyerProbability
	{
		private double _probability;
		private TokenCount _count;

		public ClassifyerProbability(double probability, TokenCount count)
		{
			_probability = probability;
			_count = count;
		}

		public double Probability
		{
			get{ return _probability; }
		}

		public int Count
		{
			get{ return _count.Count; }
		}
	}
}
