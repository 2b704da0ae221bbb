using System;
using Perst;


namespace _veltavo.org.util.Cache
{
	[Serializable]
	public class CacheRoot:Persistent
	{
		internal Index dbHREFs;

		public CacheRoot()
		{}
	}
	[Serializable]
	public class HRefEntry :Persistent
	{
		internal String _data;		// data
		internal String _data2;
		internal long _expire;
		/// <summary>
		/// Counts cache reads that found a live entry.
		/// </summary>
		internal int visited;

		public HRefEntry():this("","")
		{
		}

		public HRefEntry(String data, String data2)
		{
				// An entry expires seven days after it is constructed. The setter of an existing
				// key takes over this expiry.
				_expire=DateTime.Now.AddDays(7).Ticks;
				_data=data;
				_data2 = data2;
				visited=0;
		}

		public String Data
		{
			get{return _data;}
		}

		public String Data2
		{
			get{return _data2;}
		}
	}
}
