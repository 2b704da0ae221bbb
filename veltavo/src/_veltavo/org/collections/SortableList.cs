using System.Collections;

namespace _veltavo.org.collections
{
	/// <summary>
	/// A list ordered by its comparer. With KeepSorted, Add inserts at the sorted place;
	/// without, items are appended and Sort orders them when asked.
	/// </summary>
	public class SortableList : ArrayList
	{
		private IComparer _comparer;
		private bool _keepSorted = true;

		public SortableList(IComparer comparer)
		{
			_comparer = comparer;
		}

		public bool KeepSorted
		{
			get{ return _keepSorted; }
			set
			{
				_keepSorted = value;
				if(value)
					Sort();
			}
		}

		public override int Add(object value)
		{
			if(!_keepSorted)
				return base.Add(value);
			int index = BinarySearch(value, _comparer);
			if(index < 0)
				index = ~index;
			Insert(index, value);
			return index;
		}

		public override void Sort()
		{
			base.Sort(_comparer);
		}
	}
}
