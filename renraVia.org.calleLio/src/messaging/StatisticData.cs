/*
 * Holds three float counters and a timestamp for message statistics. Add merges another instance's
 * counters, and writeInto and create store and restore a record as Int64 ticks followed by the
 * three counters as singles.
 */
using System;
using System.IO;
using _veltavo.org.util;

namespace renraVia.org.calleLio.messaging
{
	/// <summary>
	/// Summary description for StatisticData.
	/// </summary>
	public class StatisticData
	{
		private float		_nRecon;
		private float		_count;
		private float		_falsePositive;
		private DateTime	_date;

		public StatisticData()
		{
			_date			= DateTime.Now;
			_nRecon			= 0;
			_falsePositive	= 0;
			_count			= 0;
			
		}

		public DateTime Date
		{
			get {
				return _date;
			}
			set {
				_date = value;
			}
		}

		public float NotRecon
		{
			get {
				return _nRecon;
			}
		}
		public float FalsePositiv
		{
			get {
				return _falsePositive;
			}
		}
		public float Count
		{
			get {
				return _count;
			}
		}

		
		public float GoodCount
		{
			get {
				return _nRecon;
			}
		}

		public float JunkCount
		{
			get {
				return _falsePositive;
			}
		}

		public StatisticData(float nRecon, float falsePositive, float count)
		{
			_date			= DateTime.Now;
			_nRecon			= nRecon;
			_falsePositive	= falsePositive;
			_count			= count;
		}

		/// <summary>
		/// The other instance's counters are summed into this one, and this instance keeps its own
		/// date.
		/// </summary>
		public void Add(StatisticData sd)
		{
			_nRecon			+= sd._nRecon;
			_falsePositive	+= sd._falsePositive;
			_count			+= sd._count;
		}

		public void writeInto(BinaryWriter bw)
		{
			bw.Write(_date.Ticks);
			bw.Write(_nRecon);
			bw.Write(_falsePositive);
			bw.Write(_count);
		}

		public override string ToString()
		{
			return ""+_nRecon+":"+_falsePositive+":"+_count;
		}
			
		/// <summary>
		/// Fields are read in the order writeInto writes them; if reading fails partway, the error
		/// is logged and the instance is still returned, with any field not yet read left at the
		/// current time or zero.
		/// </summary>
		public static StatisticData create(BinaryReader br)
		{
			StatisticData sd = new StatisticData();
			try {
				sd._date	= new DateTime(br.ReadInt64());
				sd._nRecon			= br.ReadSingle();
				sd._falsePositive	= br.ReadSingle();
				sd._count			= br.ReadSingle();
			} catch(Exception e)
			{
				Logger.log("StatisticData create", e);
			} 
			return sd;

		}
	}
}
