/*
 * Orders classifyer objects by descending Polarity, breaking ties by descending
 * AppearesInMessages.
 */
using System.Collections;
using renraVia.org.JMController.classifying;

namespace renraVia.org.JMController.compute
{
	public class PolaritySorter: IComparer
	{
		public PolaritySorter()
		{
		}

		#region IComparer Members

		public int Compare(object o1, object o2)
		{
			classifyer class2	= (classifyer)o2;
			classifyer class1	= (classifyer)o1;
			
			double p2			= class2.Polarity;
			double p1			= class1.Polarity;
			
			// Example: o1 at 0.9 and o2 at 0.7 gives -1, so o1 sorts first; equal polarity falls
			// through to the message counts.
			if(p2 < p1)
			{
				return -1;
			}
			else if(p2 > p1)
			{
				return 1;
			}
			double t1			= class1.AppearesInMessages;
			double t2			= class2.AppearesInMessages;

			if(t2 < t1)
			{
				return -1;
			} 
			else if(t2 > t1) return 1;			
			return 0;
		}

		#endregion
	}
}
