using System.Collections;

namespace renraVia.org.JMController.classifying
{
	/// <summary>
	/// Orders tokens by category, then by identifyer name (ordinal), so one token of a part,
	/// level and type is one key.
	/// </summary>
	public class ClassifyerNameSorter : IComparer
	{
		public int Compare(object o1, object o2)
		{
			classifyer c1 = (classifyer)o1;
			classifyer c2 = (classifyer)o2;
			int res = string.CompareOrdinal(c1.Category, c2.Category);
			if(res != 0)
				return res;
			return string.CompareOrdinal(c1.IdentifyerName, c2.IdentifyerName);
		}
	}
}
