// Stand-in for the mail client's items (Microsoft.Office.Interop.Outlook MailItem, ContactItem,
// the other item kinds and Selection). A mail is one RFC 822 .eml file; the client's own flags
// (Mileage, UnRead) are kept in it as X- headers. A contact is one .vcf file.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Outlook
{
	public class MailItem
	{
		private const string MILEAGE = "X-Mileage";
		private const string UNREAD = "X-UnRead";
		/// <summary>
		/// The MAPI tag of the transport headers.
		/// </summary>
		private const int PR_TRANSPORT_MESSAGE_HEADERS = 0x007D001E;

		private MAPIFolder _parent;
		private string _file;
		private ArrayList _headerLines = new ArrayList();
		private string _rawBody;
		private string _mileage;
		private bool _unread;

		internal MailItem( MAPIFolder parent, string file )
		{
			_parent = parent;
			_file = file;
			string text = File.ReadAllText( file );
			int split = text.IndexOf( "\n\n" );
			int crlf = text.IndexOf( "\r\n\r\n" );
			if ( crlf >= 0 && ( split < 0 || crlf < split ) )
			{
				split = crlf + 2;
			}
			string head = split < 0 ? text : text.Substring( 0, split );
			_rawBody = split < 0 ? "" : text.Substring( split + 2 );
			foreach ( string line in head.Replace( "\r", "" ).Split( '\n' ) )
			{
				if ( line.Length > 0 && ( line[0] == ' ' || line[0] == '\t' ) && _headerLines.Count > 0 )
				{
					_headerLines[_headerLines.Count - 1] += "\r\n" + line;
				}
				else if ( line.Length > 0 )
				{
					_headerLines.Add( line );
				}
			}
			_mileage = header( MILEAGE ) ?? "";
			_unread = header( UNREAD ) != "0";
		}

		internal string FilePath
		{
			get { return _file; }
		}

		private string header( string name )
		{
			foreach ( string line in _headerLines )
			{
				if ( line.Length > name.Length && line[name.Length] == ':' && string.Compare( line.Substring( 0, name.Length ), name, true ) == 0 )
				{
					return Regex.Replace( line.Substring( name.Length + 1 ), @"\r\n[ \t]+", " " ).Trim();
				}
			}
			return null;
		}

		/// <summary>
		/// The header block as it came in, without the client's own flags.
		/// </summary>
		internal string TransportHeaders
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach ( string line in _headerLines )
				{
					if ( !isFlag( line ) )
					{
						sb.Append( line ).Append( "\r\n" );
					}
				}
				return sb.ToString();
			}
		}

		/// <summary>
		/// The item's MAPI properties by tag.
		/// </summary>
		public object MAPIOBJECT
		{
			// Only the transport headers are here, in a Hashtable keyed by tag. In Outlook this is
			// the item's MAPI IUnknown.
			get
			{
				Hashtable props = new Hashtable();
				props[PR_TRANSPORT_MESSAGE_HEADERS] = TransportHeaders;
				return props;
			}
		}

		public string Subject
		{
			get { return header( "Subject" ) ?? ""; }
		}

		public string SenderName
		{
			get
			{
				string from = header( "From" ) ?? "";
				int lt = from.IndexOf( '<' );
				string name = lt > 0 ? from.Substring( 0, lt ).Trim().Trim( '"' ) : "";
				return name.Length > 0 ? name : SenderEmailAddress;
			}
		}

		public string SenderEmailAddress
		{
			get
			{
				Match m = Regex.Match( header( "From" ) ?? "", @"[^\s<>""]+@[^\s<>""]+" );
				return m.Success ? m.Value : "";
			}
		}

		public string To
		{
			get { return header( "To" ) ?? ""; }
		}

		public string CC
		{
			get { return header( "Cc" ) ?? ""; }
		}

		public string BCC
		{
			get { return header( "Bcc" ) ?? ""; }
		}

		public DateTime SentOn
		{
			get { return parseDate( header( "Date" ) ) ?? CreationTime; }
		}

		/// <summary>
		/// The time the topmost Received header gives, else the Date header, else the file's time.
		/// </summary>
		public DateTime ReceivedTime
		{
			get
			{
				string received = header( "Received" );
				DateTime? d = received == null ? null : parseDate( received.Substring( received.LastIndexOf( ';' ) + 1 ) );
				return d ?? SentOn;
			}
		}

		public DateTime CreationTime
		{
			get { return File.GetLastWriteTime( _file ); }
		}

		public int Size
		{
			get { return (int) new FileInfo( _file ).Length; }
		}

		public string Mileage
		{
			get { return _mileage; }
			set { _mileage = value ?? ""; }
		}

		/// <summary>
		/// Marking read or unread takes effect at once.
		/// </summary>
		public bool UnRead
		{
			get { return _unread; }
			set
			{
				_unread = value;
				Save();
			}
		}

		private bool isHtml
		{
			get { return ( header( "Content-Type" ) ?? "" ).ToLower().StartsWith( "text/html" ); }
		}

		/// <summary>
		/// HTML mail gives a null Body here, where Outlook gives its plain-text rendering.
		/// </summary>
		public string Body
		{
			get { return isHtml ? null : decodedBody(); }
		}

		public string HTMLBody
		{
			get { return isHtml ? decodedBody() : null; }
		}

		private string decodedBody()
		{
			string encoding = ( header( "Content-Transfer-Encoding" ) ?? "" ).ToLower();
			Match cs = Regex.Match( header( "Content-Type" ) ?? "", @"charset=""?([^"";\s]+)", RegexOptions.IgnoreCase );
			Encoding charset = Encoding.UTF8;
			try
			{
				if ( cs.Success )
				{
					charset = Encoding.GetEncoding( cs.Groups[1].Value );
				}
			}
			catch ( ArgumentException )
			{
			}
			if ( encoding == "base64" )
			{
				return charset.GetString( Convert.FromBase64String( Regex.Replace( _rawBody, @"\s", "" ) ) );
			}
			if ( encoding == "quoted-printable" )
			{
				string soft = Regex.Replace( _rawBody, "=\r?\n", "" );
				MemoryStream bytes = new MemoryStream();
				for ( int i = 0; i < soft.Length; i++ )
				{
					if ( soft[i] == '=' && i + 2 < soft.Length && Uri.IsHexDigit( soft[i + 1] ) && Uri.IsHexDigit( soft[i + 2] ) )
					{
						bytes.WriteByte( Convert.ToByte( soft.Substring( i + 1, 2 ), 16 ) );
						i += 2;
					}
					else
					{
						bytes.WriteByte( (byte) soft[i] );
					}
				}
				return charset.GetString( bytes.ToArray() );
			}
			return _rawBody;
		}

		private static DateTime? parseDate( string rfc822 )
		{
			if ( rfc822 == null )
			{
				return null;
			}
			// e.g. "Tue, 14 Mar 2006 10:15:00 +0100 (CET)"
			string s = Regex.Replace( rfc822, @"\([^)]*\)", "" ).Trim();
			s = Regex.Replace( s, @"^[A-Za-z]{3},\s*", "" );
			s = Regex.Replace( s, @"\s(GMT|UT|UTC|Z)$", " +0000" );
			s = Regex.Replace( s, @"([+-]\d\d)(\d\d)$", "$1:$2" );
			DateTimeOffset d;
			if ( DateTimeOffset.TryParse( s, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out d ) )
			{
				return d.LocalDateTime;
			}
			return null;
		}

		/// <summary>
		/// Writes the client's flags into the file.
		/// </summary>
		public void Save()
		{
			// A scan saves its flags while another thread may move the same item.
			lock ( this )
			{
				saveFlags();
			}
		}

		private void saveFlags()
		{
			ArrayList lines = new ArrayList();
			foreach ( string line in _headerLines )
			{
				if ( !isFlag( line ) )
				{
					lines.Add( line );
				}
			}
			if ( _mileage.Length > 0 )
			{
				lines.Add( MILEAGE + ": " + _mileage );
			}
			lines.Add( UNREAD + ": " + ( _unread ? "1" : "0" ) );
			_headerLines = lines;
			File.WriteAllText( _file, string.Join( "\r\n", (string[]) lines.ToArray( typeof( string ) ) ) + "\r\n\r\n" + _rawBody );
		}

		private static bool isFlag( string line )
		{
			return line.StartsWith( MILEAGE + ":" ) || line.StartsWith( UNREAD + ":" );
		}

		/// <summary>
		/// Moves the file into the folder and returns the item there.
		/// </summary>
		public object Move( MAPIFolder DestFldr )
		{
			lock ( this )
			{
				string target = freeName( DestFldr.DirPath, Path.GetFileName( _file ) );
				File.Move( _file, target );
				_file = target;
				_parent = DestFldr;
			}
			return this;
		}

		/// <summary>
		/// A copy of the file in the same folder.
		/// </summary>
		public object Copy()
		{
			string target = freeName( _parent.DirPath, Path.GetFileName( _file ) );
			File.Copy( _file, target );
			return new MailItem( _parent, target );
		}

		private static string freeName( string dir, string name )
		{
			string target = Path.Combine( dir, name );
			for ( int n = 2; File.Exists( target ); n++ )
			{
				target = Path.Combine( dir, Path.GetFileNameWithoutExtension( name ) + "-" + n + Path.GetExtension( name ) );
			}
			return target;
		}

		public void Display( object Modal )
		{
			MailWindow window = new MailWindow( this );
			if ( UnRead )
			{
				UnRead = false;
			}
			if ( Modal is bool && (bool) Modal )
			{
				window.ShowDialog();
			}
			else
			{
				window.Show();
			}
		}

		public override string ToString()
		{
			return Subject;
		}
	}

	public class ContactItem
	{
		private ArrayList _emails = new ArrayList();
		private string _fullName = "";

		internal ContactItem( string file )
		{
			foreach ( string line in File.ReadAllLines( file ) )
			{
				int colon = line.IndexOf( ':' );
				if ( colon < 0 )
				{
					continue;
				}
				string key = line.Substring( 0, colon ).Split( ';' )[0].ToUpper();
				if ( key == "FN" )
				{
					_fullName = line.Substring( colon + 1 ).Trim();
				}
				else if ( key == "EMAIL" )
				{
					_emails.Add( line.Substring( colon + 1 ).Trim() );
				}
			}
		}

		public string FullName
		{
			get { return _fullName; }
		}

		public string Email1Address
		{
			get { return email( 0 ); }
		}

		public string Email2Address
		{
			get { return email( 1 ); }
		}

		public string Email3Address
		{
			get { return email( 2 ); }
		}

		private string email( int i )
		{
			return i < _emails.Count ? (string) _emails[i] : "";
		}
	}

	/// <summary>
	/// The empty item classes only serve as types, unlike the Outlook items with their full
	/// members.
	/// </summary>
	public class PostItem
	{
	}

	public class MeetingItem
	{
	}

	public class DistListItem
	{
	}

	/// <summary>
	/// The items selected in an explorer.
	/// </summary>
	public class Selection : IEnumerable
	{
		private ArrayList _items;

		internal Selection( ArrayList items )
		{
			_items = items;
		}

		public int Count
		{
			get { return _items.Count; }
		}

		public IEnumerator GetEnumerator()
		{
			return _items.GetEnumerator();
		}
	}
}
