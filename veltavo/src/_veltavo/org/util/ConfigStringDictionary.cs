using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Xml;

namespace _veltavo.org.util
{
	/// <summary>
	/// String settings that read from and write to XML. Keys are case-insensitive, so "UpdateInfoUrl"
	/// and "UPDATEINFOURL" name the same entry.
	/// </summary>
	public class ConfigStringDictionary : StringDictionary
	{
		public ConfigStringDictionary()
		{
		}

		/// <summary>
		/// Reads the entries written by ToString.
		/// </summary>
		public ConfigStringDictionary( string xml )
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.LoadXml( xml );
			foreach ( XmlNode node in doc.DocumentElement.ChildNodes )
			{
				if ( node.Attributes != null && node.Attributes["key"] != null )
				{
					this[node.Attributes["key"].Value] = node.InnerText;
				}
			}
		}

		public bool AsBool( string key )
		{
			string value = this[key];
			return value != null && "true".Equals( value.Trim().ToLower() );
		}

		/// <summary>
		/// The entry as a Version, or null when it is missing or no version.
		/// </summary>
		public Version AsVersion( string key )
		{
			try
			{
				return this[key] == null ? null : new Version( this[key] );
			}
			catch ( Exception )
			{
				return null;
			}
		}

		public override string ToString()
		{
			StringWriter sw = new StringWriter();
			XmlTextWriter w = new XmlTextWriter( sw );
			w.WriteStartElement( "config" );
			foreach ( DictionaryEntry entry in this )
			{
				w.WriteStartElement( "entry" );
				w.WriteAttributeString( "key", (string)entry.Key );
				w.WriteString( (string)entry.Value );
				w.WriteEndElement();
			}
			w.WriteEndElement();
			w.Close();
			return sw.ToString();
		}
	}
}
