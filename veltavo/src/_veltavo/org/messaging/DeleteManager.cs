/*
 * Collects objects in a list, adding each one under a lock on the instance.
 */
using System;
using System.Collections;

namespace _veltavo.org.messaging
{
	public class DeleteManager
	{
		private ArrayList _items;

		public DeleteManager()
		{
			_items = new ArrayList();
		}

		public void addItem(Object item)
		{
			lock(this)
			{
				_items.Add(item);
			}
		}
	}
}
