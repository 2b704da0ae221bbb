/*
 * Persistent record pairing a name with an integer index, settable together through the second
 * constructor.
 */
using System;
using Perst;

namespace renraVia.org.JMController.database.renravia
{
	[Serializable]
	public class MetaIndexRecord: Persistent {
		public  string  name;
		public  int     ix;
		public MetaIndexRecord() {}
		public MetaIndexRecord(int ix, string name) {
			this.ix = ix;
			this.name = name;
		}
	}
}
