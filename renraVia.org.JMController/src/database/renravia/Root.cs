/*
 * Persistent root that holds an index array, a metadata field index, and indices for database info
 * and message control.
 */
using System;
using Perst;

namespace renraVia.org.JMController.database.renravia
{	/// <summary>
	/// Summary description for Root.
	/// </summary>
	public class Root : Persistent
	{
		internal Index[] indices;
		internal FieldIndex indicesMeta;
		internal Index dbInfo;
		internal Index dbMessageControl;
		public Root()
		{
			
		}
	}
}
