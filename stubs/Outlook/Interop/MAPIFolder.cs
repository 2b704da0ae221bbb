// Stand-in for the mail client's folders and item collections (Microsoft.Office.Interop.Outlook
// MAPIFolder, Folders, Items): a folder is a directory of the store, its items are the files in it.
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
	public class MAPIFolder
	{
		private NameSpace _session;
		private string _dir;

		internal MAPIFolder( NameSpace session, string dir )
		{
			_session = session;
			_dir = Path.GetFullPath( dir ).TrimEnd( Path.DirectorySeparatorChar );
		}

		internal string DirPath
		{
			get { return _dir; }
		}

		internal NameSpace Session
		{
			get { return _session; }
		}

		public string Name
		{
			get { return _dir == _session.RootPath ? NameSpace.StoreName : Path.GetFileName( _dir ); }
		}

		/// <summary>
		/// The path as the client shows it, e.g. \\Personal Folders\Inbox.
		/// </summary>
		public string FullFolderPath
		{
			get
			{
				string rel = _dir.Substring( _session.RootPath.Length ).Replace( Path.DirectorySeparatorChar, '\\' );
				return "\\\\" + NameSpace.StoreName + rel;
			}
		}

		public Folders Folders
		{
			get
			{
				string[] dirs = Directory.GetDirectories( _dir );
				Array.Sort( dirs );
				ArrayList list = new ArrayList();
				foreach ( string dir in dirs )
				{
					if ( !Path.GetFileName( dir ).StartsWith( "." ) )
					{
						list.Add( new MAPIFolder( _session, dir ) );
					}
				}
				return new Folders( this, list );
			}
		}

		/// <summary>
		/// A fresh snapshot of the folder's items, in file name order.
		/// </summary>
		public Items Items
		{
			get
			{
				string[] files = Directory.GetFiles( _dir );
				Array.Sort( files );
				ArrayList list = new ArrayList();
				foreach ( string file in files )
				{
					string ext = Path.GetExtension( file ).ToLower();
					try
					{
						if ( ext == ".eml" )
						{
							list.Add( new MailItem( this, file ) );
						}
						else if ( ext == ".vcf" )
						{
							list.Add( new ContactItem( file ) );
						}
					}
					catch ( FileNotFoundException )
					{
						// Moved away by another thread since the listing.
					}
				}
				return new Items( list );
			}
		}

		public int UnReadItemCount
		{
			get
			{
				int count = 0;
				foreach ( object item in Items )
				{
					MailItem mail = item as MailItem;
					if ( mail != null && mail.UnRead )
					{
						count++;
					}
				}
				return count;
			}
		}

		public override string ToString()
		{
			return FullFolderPath;
		}
	}

	public class Folders : IEnumerable
	{
		private MAPIFolder _owner;
		private IList _list;

		internal Folders( MAPIFolder owner, IList list )
		{
			_owner = owner;
			_list = list;
		}

		/// <summary>
		/// 1-based.
		/// </summary>
		public MAPIFolder this[ int Index ]
		{
			get { return (MAPIFolder) _list[Index - 1]; }
		}

		public MAPIFolder Add( string Name, object Type )
		{
			string dir = Path.Combine( _owner.DirPath, Name );
			if ( Directory.Exists( dir ) )
			{
				throw new COMException( "The folder " + Name + " already exists." );
			}
			Directory.CreateDirectory( dir );
			MAPIFolder folder = new MAPIFolder( _owner.Session, dir );
			_list.Add( folder );
			return folder;
		}

		public IEnumerator GetEnumerator()
		{
			return _list.GetEnumerator();
		}
	}

	public class Items : IEnumerable
	{
		private ArrayList _list;
		private int _next;

		internal Items( ArrayList list )
		{
			_list = list;
		}

		public int Count
		{
			get { return _list.Count; }
		}

		/// <summary>
		/// 1-based, as in the client.
		/// </summary>
		public object this[ int Index ]
		{
			get { return _list[Index - 1]; }
		}

		public void Sort( string Property, OlSortOrder Order )
		{
			string field = Property.Trim( '[', ']', ' ' );
			ArrayList sorted = new ArrayList();
			// An insertion sort keeps items with equal keys in their order.
			foreach ( object item in _list )
			{
				IComparable key = (IComparable) Restriction.Field( item, field );
				int at = sorted.Count;
				while ( at > 0 && compare( key, (IComparable) Restriction.Field( sorted[at - 1], field ), Order ) < 0 )
				{
					at--;
				}
				sorted.Insert( at, item );
			}
			_list = sorted;
		}

		private static int compare( IComparable a, IComparable b, OlSortOrder order )
		{
			int c = a == null ? ( b == null ? 0 : -1 ) : a.CompareTo( b );
			return order == OlSortOrder.olDescending ? -c : c;
		}

		public object GetFirst()
		{
			_next = 0;
			return GetNext();
		}

		public object GetNext()
		{
			return _next < _list.Count ? _list[_next++] : null;
		}

		/// <summary>
		/// The items matching a filter such as (NOT [Mileage]="tmr") AND [ReceivedTime] &gt;= "01.03.2006 10:00".
		/// </summary>
		public Items Restrict( string Filter )
		{
			Restriction restriction = new Restriction( Filter );
			ArrayList matches = new ArrayList();
			foreach ( object item in _list )
			{
				if ( restriction.Matches( item ) )
				{
					matches.Add( item );
				}
			}
			return new Items( matches );
		}

		public IEnumerator GetEnumerator()
		{
			return _list.GetEnumerator();
		}
	}
}
