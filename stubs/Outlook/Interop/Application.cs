// Stand-in for the mail client's object model (Microsoft.Office.Interop.Outlook): the application,
// its MAPI name space over a store kept as a folder tree on disk, and the enums the add-in uses.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Outlook
{
	public enum OlDefaultFolders
	{
		olFolderInbox = 6,
		olFolderContacts = 10,
		olFolderJunk = 23
	}

	public enum OlSortOrder
	{
		olAscending = 1,
		olDescending = 2
	}

	public interface Application
	{
		NameSpace GetNamespace( string Type );

		Explorer ActiveExplorer();
	}

	/// <summary>
	/// The mail client over one store folder. The constructor without a folder attaches to the
	/// client already opened in this process, as the COM class attaches to the running client.
	/// </summary>
	public class ApplicationClass : Application
	{
		private static ApplicationClass _running;
		private ApplicationClass _main;
		private NameSpace _session;
		private Explorer _explorer;

		public ApplicationClass( string storeFolder )
		{
			_session = new NameSpace( storeFolder );
			_main = this;
			_running = this;
		}

		public ApplicationClass()
		{
			_main = _running;
			if ( _main == null )
			{
				throw new COMException( "The mail client is not running." );
			}
			_session = _main._session;
		}

		public NameSpace GetNamespace( string Type )
		{
			return _session;
		}

		public Explorer ActiveExplorer()
		{
			if ( _main != this )
			{
				return _main.ActiveExplorer();
			}
			if ( _explorer == null || _explorer.IsDisposed )
			{
				_explorer = new Explorer( _session );
			}
			return _explorer;
		}
	}

	/// <summary>
	/// The store: every sub folder of the root is a mail folder, every .eml a mail, every .vcf a
	/// contact.
	/// </summary>
	public class NameSpace
	{
		public const string StoreName = "Personal Folders";
		private string _root;

		public NameSpace( string storeFolder )
		{
			_root = Path.GetFullPath( storeFolder ).TrimEnd( Path.DirectorySeparatorChar );
			if ( !Directory.Exists( _root ) )
			{
				throw new COMException( "The store " + storeFolder + " cannot be opened." );
			}
		}

		internal string RootPath
		{
			get { return _root; }
		}

		public Folders Folders
		{
			get { return new Folders( null, new MAPIFolder[] { new MAPIFolder( this, _root ) } ); }
		}

		public MAPIFolder GetDefaultFolder( OlDefaultFolders FolderType )
		{
			string name;
			switch ( FolderType )
			{
				case OlDefaultFolders.olFolderContacts: name = "Contacts"; break;
				case OlDefaultFolders.olFolderJunk: name = "Junk E-mail"; break;
				default: name = "Inbox"; break;
			}
			string dir = Path.Combine( _root, name );
			Directory.CreateDirectory( dir );
			return new MAPIFolder( this, dir );
		}

		public MAPIFolder PickFolder()
		{
			using ( FolderPicker picker = new FolderPicker( this ) )
			{
				return picker.ShowDialog() == DialogResult.OK ? picker.Folder : null;
			}
		}
	}
}
