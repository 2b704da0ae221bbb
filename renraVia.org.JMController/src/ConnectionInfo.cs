using System;
using System.Collections;
using System.Text;

namespace renraVia.org.JMController
{
	/// <summary>
	/// Where and how to open a token database: its type, its instance (file or server) and further
	/// settings such as uid, pwd (encrypted) or WinNTAuthentication. ConfigString holds them all
	/// as "key=value;" pairs, so the connection can be stored and restored.
	/// </summary>
	public class ConnectionInfo
	{
		private const string TYPE = "type";
		private const string INSTANCE = "instance";

		private SortedList _values = new SortedList(StringComparer.OrdinalIgnoreCase);
		private OpeningState _state = OpeningState.NULL;

		public ConnectionInfo(string configString)
		{
			foreach(string pair in configString.Split(';'))
			{
				int pos = pair.IndexOf('=');
				if(pos > 0)
					this[pair.Substring(0, pos).Trim()] = pair.Substring(pos + 1);
			}
		}

		public ConnectionInfo(string type, string instance)
		{
			Type = type;
			Instance = instance;
		}

		public string Type
		{
			get{ return this[TYPE]; }
			set{ this[TYPE] = value == null ? null : value.ToUpper(); }
		}

		public string Instance
		{
			get{ return this[INSTANCE]; }
			set{ this[INSTANCE] = value; }
		}

		/// <summary>
		/// A missing key reads null; setting null removes the key.
		/// </summary>
		public string this[string key]
		{
			get{ return (string)_values[key]; }
			set
			{
				if(value == null)
					_values.Remove(key);
				else
					_values[key] = value;
			}
		}

		public OpeningState State
		{
			get{ return _state; }
			set{ _state = value; }
		}

		public string ConfigString
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach(DictionaryEntry entry in _values)
				{
					sb.Append(entry.Key).Append('=').Append(entry.Value).Append(';');
				}
				return sb.ToString();
			}
		}

		public ConnectionInfo Clone()
		{
			ConnectionInfo clone = new ConnectionInfo(ConfigString);
			clone._state = _state;
			return clone;
		}

		/// <summary>
		/// The config string without the password.
		/// </summary>
		public override string ToString()
		{
			ConnectionInfo shown = Clone();
			shown["pwd"] = null;
			return shown.ConfigString;
		}
	}
}
