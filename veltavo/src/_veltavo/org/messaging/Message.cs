/*
 * Represents an abstract mail message that keeps the raw header text, a table of parsed headers
 * keyed in upper case, plain and HTML bodies, a size, a receive time and an optional property bag.
 * setHeaders stores the raw text, fills the table through parseHeaders, clears the cached id and
 * hash, and rewrites the address headers through Converters. GetSHA1, GetHashCode and Equals
 * derive identity from the headers, the bodies and the receive time. writeInto and createFrom form
 * a binary round trip in which createFrom always rebuilds a LocalMessage.
 */
using System;
using System.IO;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Specialized;
using _veltavo.org.util;

namespace _veltavo.org.messaging
{
	/// <summary>
	/// Summary description for Message.
	/// </summary>
	/// 
	[Serializable]
	public abstract class Message
	{
		private string _body;
		private string _HTMLbody;
		protected DateTime _receivedTime;
		protected Folder _parent;
		/// <summary>
		/// The parsed table is left out of serialization, which is why getHeaders checks it for
		/// null.
		/// </summary>
		[NonSerialized]
		private Hashtable _headersTable;
		/// <summary>
		/// Cached hash code, where 0 means not yet computed; setHeaders resets it.
		/// </summary>
		private int _id;
		private ICollection attachements;
		private HybridDictionary _properties;
		/// <summary>
		/// Cached Base64 SHA-1 from GetSHA1, cleared whenever a header is changed.
		/// </summary>
		private string _hashCache;

		public abstract void display();
		public abstract bool MoveMessage (Folder dest);
		public abstract void CopyTo (Folder dest);


		/// <summary>
		/// Returns null until SetProperty has first created the dictionary.
		/// </summary>
		public object GetProperty (String name)
		{
			if (_properties == null)
			{
				return null;
			}
			return _properties[name];
		}

		public void SetProperty (String name, Object value)
		{
			if (_properties == null)
			{
				_properties = new HybridDictionary ();
			}
			_properties[name] = value;
		}

		


		public ICollection Attachements
		{
			get
			{
				return attachements;
			}
			set
			{
				attachements = value;
			}
		}

		private string _headers = "";
		/// <summary>
		/// -1 means the size is unknown; setBody, setHTMLBody and setSize maintain it.
		/// </summary>
		private int _size = -1;
		protected bool _unread = true;

		public Message (Folder parent)
		{
			_parent = parent;
			_headersTable = new Hashtable ();
		}

		/// <summary>
		/// Parsing must run first so the indexer can read the raw FROM, TO and other values;
		/// because the indexer setter ignores null, a header that is absent stays absent.
		/// </summary>
		protected void setHeaders (string headersText)
		{
			_headers = headersText;
			parseHeaders ();
			_id = 0;

			_hashCache = null;
			this ["FROM"] = Converters.NonInternetASCIIToASCII (this ["FROM"]);
			this ["TO"] = Converters.NonInternetASCIIToASCII (this ["TO"]);
			this ["RETURN-PATH"] = Converters.NonInternetASCIIToASCII (this ["RETURN-PATH"]);
			this ["REPLY-TO"] = Converters.NonInternetASCIIToASCII (this ["REPLY-TO"]);
			this ["CC"] = Converters.NonInternetASCIIToASCII (this ["CC"]);
			this ["BCC"] = Converters.NonInternetASCIIToASCII (this ["BCC"]);
		}

		public string Headers
		{
			get
			{
				return _headers;
			}
		}

		public int Size
		{
			get
			{
				return _size;
			}
		}

		/// <summary>
		/// Keys are upper-cased, so "From" and "FROM" hit the same entry; the setter trims the
		/// value and ignores null, so an entry can't be removed through it.
		/// </summary>
		public string this[string section]
		{
			get
			{
				return (String) _headersTable[section.ToUpper ()];
			}
			set
			{
				if (value != null)
				{
					_headersTable[section.ToUpper()] = value.Trim();
					_hashCache = null;
					
				}
			}
		}

		private static SHA1 sha1 = SHA1.Create();
		/// <summary>
		/// Computed lazily from the string hash of UniqeName; if that hash is exactly 0 it is
		/// recomputed on every call.
		/// </summary>
		public override int GetHashCode()
		{
			if (_id == 0)
			{
				_id = UniqeName.GetHashCode ();
			}
			return _id;
		}

		/// <summary>
		/// Writes RECEIVED, DATE, FROM, TO, RETURN-PATH, CC and BCC in that fixed order as
		/// length-prefixed strings, skipping missing ones, then the plain body, or the HTML body
		/// only when there is no plain body; SUBJECT and REPLY-TO do not affect the hash.
		/// </summary>
		public string GetSHA1()
		{
			if (_hashCache == null)
			{
				try
				{
					System.IO.MemoryStream myStrem = new MemoryStream ();
					BinaryWriter w = new BinaryWriter (myStrem);
					if (_headers != null)
					{
						string s = null;
						s = this ["RECEIVED"];
						if (s != null)
						{
							w.Write (s);
						}
						s = this ["DATE"];
						if (s != null)
						{
							w.Write (s);
						}
						s = this ["FROM"];
						if (s != null)
						{
							w.Write (s);
						}
						s = this ["TO"];
						if (s != null)
						{
							w.Write (s);
						}
						s = this ["RETURN-PATH"];
						if (s != null)
						{
							w.Write (s);
						}
						s = this ["CC"];
						if (s != null)
						{
							w.Write (s);
						}
						s = this ["BCC"];
						if (s != null)
						{
							w.Write (s);
						}
					}

					if (_body != null)
					{
						w.Write (_body);
					}
					else if (_HTMLbody != null)
					{
						w.Write (_HTMLbody);
					}

					w.Flush();
					// ComputeHash reads from the current position, so the stream is rewound after
					// writing.
					myStrem.Seek(0, SeekOrigin.Begin);
					_hashCache = System.Convert.ToBase64String (sha1.ComputeHash (myStrem));
				}
				catch (Exception e)
				{
					Logger.log ("message MD5 calculation error!", e);
					throw e;
				}
			}
			return _hashCache;
		}

		private string UniqeName 
		{
			get
			{
				return "veltavo.org.Message" + _receivedTime + _headers + "body=" + Body;
			}
		}

		/// <summary>
		/// After reference and receive-time checks, headers and both bodies are compared only when
		/// this message's value is non-null, so a null field here matches any value in the other
		/// message.
		/// </summary>
		public override bool Equals (object o)
		{
			if (o == null)
			{
				return false;
			}
			if (!(o is Message))
			{
				return false;
			}

			Message msg = (Message) o;
			if (this == msg)
			{
				return true;
			}

			if (!_receivedTime.Equals (msg._receivedTime))
			{
				return false;
			}

			if (_headers != null && !_headers.Equals (msg._headers))
			{
				return false;
			}
			if (_body != null && !_body.Equals (msg._body))
			{
				return false;
			}
			
			if (_HTMLbody != null && !_HTMLbody.Equals (msg._HTMLbody))
			{
				return false;
			}

			return true;
		}

		public ICollection getHeaders ()
		{
			if (_headersTable == null)
			{
				return null;
			}
			return _headersTable.Keys;
		}

	
		public string From
		{
			get
			{
				string f = this ["FROM"];
				if (f == null)
				{
					return null;
				}
				// Removes every double quote, including those around a display name.
				return f.Replace ("\"", "");
			}
			set
			{
				this["FROM"] = value;
			}
		}

		public string FromAdress
		{
			get
			{
				string adr = null;
				string f = this ["FROM"];
				if (f == null)
				{
					return null;
				}
				// Falls back to the raw FROM value when no address can be extracted or the
				// extracted one is empty.
				adr = AdressTools.extractAdress (f);
				if (adr == null || adr.Length < 1)
				{
					return f;
				}
				return adr;

			}
		}

		public string To
		{
			get
			{
				return this ["TO"];
			}
			set
			{
				 	this["TO"] = value;
			}
		}

		public string Subject
		{
			get
			{
				return this ["SUBJECT"];
			}
			set
			{
				this["SUBJECT"] = value;
			}
		}

		public string Body
		{
			get
			{
				return _body;
			}
		}

		public string HTMLBody
		{
			get
			{
				return _HTMLbody;
			}
		}

		/// <summary>
		/// Raises the size to the HTML length when it is unknown or smaller, e.g. a size of 120 and
		/// 300 HTML characters give 300; null leaves the size unchanged.
		/// </summary>
		protected void setHTMLBody (string aHTMLBody)
		{
			_HTMLbody = aHTMLBody;
			if (aHTMLBody == null)
			{
				return;
			}
			if (_size == -1 || _size < aHTMLBody.Length)
			{
				_size = aHTMLBody.Length;
			}
		}

		/// <summary>
		/// Call order matters: setBody only fills an unknown size, so setHTMLBody with 300
		/// characters and then setBody with 500 leaves 300, while the reverse order gives 500.
		/// </summary>
		protected void setBody (string aBody)
		{
			_body = aBody;

			if (aBody == null)
			{
				_size = -1;
				return;
			}
			if (_size == -1)
			{
				_size = aBody.Length;
			}
		}

		protected void setSize (int aSize)
		{
			_size = aSize;
		}

		/// <summary>
		/// Returns the text before the first colon, or null when a space comes first or there is no
		/// colon, so "Subject: hi" gives "Subject" and an indented continuation line gives null.
		/// </summary>
		private String parseHeadersName (string line)
		{
			StringBuilder name = new StringBuilder ();
			for (int i = 0; i < line.Length; i++)
			{
				char c = line [i];
				if (c == ':')
				{
					return name.ToString ();
				}
				if (c == ' ')
				{
					return null;
				}
				name.Append (c);
			}
			return null;
		}

		/// <summary>
		/// A line with a name starts a header; a line without one is added to the previous header,
		/// because name carries over; any exception stops parsing and is logged, keeping the
		/// headers read so far.
		/// </summary>
		private void parseHeaders()
		{
			if (_headers != null)
			{
				StringReader headersReader = new StringReader (_headers);
				try
				{
					string line = "";
					String existingValue = null;
					String name = null;
					String value = null;
					bool previousLineWasEmpty = false;
					while (line != null)
					{
						line = headersReader.ReadLine();
						if (line != null && line.Length > 0)
						{
							String  parseName = parseHeadersName (line);
							if (parseName != null)
							{
								name = parseName.ToUpper ();
								// The value is everything after the colon, including the leading
								// space, which is trimmed only when a value goes through the
								// indexer.
								value = line.Substring (name.Length + 1, line.Length - name.Length - 1);
							}
							else
							{
								value = line;
							}
							existingValue = (String) _headersTable[name];
							// RECEIVED values are split on ';': even-counted pieces are kept
							// whole, while odd-counted pieces keep only the text from just after
							// "envelope-from" up to but not including their last character, and
							// are dropped if "envelope-from" is missing or at index 0.
							if ("RECEIVED".Equals (name))
							{
								String[] pieces = value.Split (';');
								int i = 0;
								if (previousLineWasEmpty)
								{
									previousLineWasEmpty = false;
									i = 1;
								}
								String result = "";
								foreach (String s in pieces)
								{
									// An empty second piece makes the next RECEIVED line start
									// counting at 1, so its first piece is treated as odd.
									if (i==1 && s.Length == 0)
									{
										previousLineWasEmpty =true;
									}
									if (i % 2 == 0)
									{
										result += s;
									}
									else
									{
										int start = s.IndexOf ("envelope-from");
										if (start > 0)
										{
											result += s.Substring (start + 13, s.Length -14 - start);
										}
									}
									i++;
								}

								value = result;
							}

							if (existingValue == null)
							{
								_headersTable.Add (name, value);
							}
							else
							{
								// Repeated headers and continuation lines are concatenated with no
								// separator.
								_headersTable[name] = existingValue +  value;
							}
						}
					}

				}
				catch (Exception ex)
				{
					Logger.log (ex.Message + "\n" + ex.StackTrace);
				}

			}
		}

		public virtual bool UnRead
		{
			get
			{
				return _unread;
			} 
			set
			{
				_unread = value;
			}
		}

		public DateTime Received
		{
			get
			{
				return _receivedTime;
			}
		}

		public Folder Parent
		{
			get
			{
				return _parent;
			}
		}


		/// <summary>
		/// Writes headers, body, HTML body, subject and the tick count in the order createFrom
		/// reads them; null strings are written as "", which createFrom turns back into null.
		/// </summary>
		public void writeInto (BinaryWriter w)
		{
			if (_headers == null)
			{
				w.Write ("");
			}
			else
			{
				w.Write (_headers);
			}
			if (_body == null)
			{
				w.Write ("");
			}
			else
			{
				w.Write (_body);
			}
			if (_HTMLbody == null)
			{
				w.Write ("");
			}
			else
			{
				// An HTML body equal to the plain body is stored as the "**_body**" marker instead
				// of a second copy.
				if (_body == HTMLBody)
				{
					w.Write ("**_body**");
				}
				else
				{
					w.Write (HTMLBody);
				}
			}
			if (this ["SUBJECT"] == null)
			{
				w.Write ("");
			}
			else
			{
				w.Write (this ["SUBJECT"]);
			}
			w.Write (_receivedTime.Ticks);
		}

		/// <summary>
		/// Reads fields in writeInto's order; the receive time is set after construction from the
		/// trailing tick count.
		/// </summary>
		public static Message createFrom (BinaryReader r)
		{
			string headers = r.ReadString ();
			if (headers.Length == 0)
			{
				headers = null;
			}
			string body = r.ReadString ();
			if (body.Length == 0)
			{
				body = null;
			}
			string htmlbody = r.ReadString (); 
			if (htmlbody.Length == 0)
			{
				htmlbody = null;
			}

			// The marker restores the HTML body as the plain body text.
			if ("**_body**".Equals (htmlbody))
			{
				htmlbody = body;
			}

			string subject = r.ReadString();
			if (subject.Length == 0)
			{
				subject = null;
			}

			LocalMessage m = new LocalMessage (headers, subject, body, htmlbody);
			m._receivedTime = new DateTime (r.ReadInt64 ());
			return m;
		}

	}
}
