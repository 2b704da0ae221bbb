using System;
using System.Collections;
using System.IO;
using _veltavo.org.messaging;
using _veltavo.org.util;

namespace renraVia.org.JMController.blockList
{
	/// <summary>
	/// A list of sender addresses kept in a file, one a line. An entry starting with '@' stands
	/// for a whole domain. Addresses compare without case.
	/// </summary>
	public class contactList : ICloneable
	{
		private string _fileName;
		private contactItemsProvider _provider;
		private ArrayList _items = new ArrayList();

		public contactList(string fileName, contactItemsProvider provider)
		{
			_fileName = fileName;
			_provider = provider;
			if(fileName != null && File.Exists(fileName))
			{
				foreach(string line in File.ReadAllLines(fileName))
				{
					AddContact(line);
				}
			}
		}

		public int Count
		{
			get{ return _items.Count; }
		}

		public IList getItems()
		{
			return ArrayList.ReadOnly(_items);
		}

		private int indexOf(string adress)
		{
			for(int i = 0; i < _items.Count; i++)
			{
				if(string.Compare((string)_items[i], adress, StringComparison.OrdinalIgnoreCase) == 0)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Returns false for a blank or already listed address.
		/// </summary>
		public bool AddContact(string adress)
		{
			if(adress == null)
				return false;
			adress = adress.Trim();
			if(adress.Length == 0 || indexOf(adress) > -1)
				return false;
			_items.Add(adress);
			return true;
		}

		public void DeleteContact(string adress)
		{
			if(adress == null)
				return;
			int index = indexOf(adress.Trim());
			if(index > -1)
				_items.RemoveAt(index);
		}

		public void EditContact(string oldAdress, string newAdress)
		{
			DeleteContact(oldAdress);
			AddContact(newAdress);
		}

		/// <summary>
		/// True when the sender address, or its domain as "@domain", is listed.
		/// </summary>
		public bool isEnlisted(Message aMessage)
		{
			string from = aMessage.FromAdress;
			if(from == null)
				return false;
			from = from.Trim();
			if(indexOf(from) > -1)
				return true;
			int at = from.LastIndexOf('@');
			return at > -1 && indexOf(from.Substring(at)) > -1;
		}

		/// <summary>
		/// A copy with its own entries, kept in the same file.
		/// </summary>
		public object Clone()
		{
			contactList copy = (contactList)MemberwiseClone();
			copy._items = new ArrayList(_items);
			return copy;
		}

		public void persist()
		{
			try
			{
				File.WriteAllLines(_fileName, (string[])_items.ToArray(typeof(string)));
			}
			catch(Exception ex)
			{
				Logger.log("contactList persist " + _fileName, ex);
			}
		}

		/// <summary>
		/// Adds the provider's addresses that are not listed yet and returns how many were added.
		/// </summary>
		public int updateItemsUsingProvider()
		{
			if(_provider == null)
				return 0;
			int added = 0;
			IList items = _provider.getItems();
			if(items == null)
				return 0;
			foreach(object item in items)
			{
				if(item != null && AddContact(item.ToString()))
					added++;
			}
			return added;
		}
	}
}
