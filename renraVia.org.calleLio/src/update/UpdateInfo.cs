/*
 * Holds update details as string entries in a ConfigStringDictionary. The entries are either
 * restored from a stored string form or filled by downloading an XML document from an update URL
 * and parsing its version, messages and change list. The properties read the entries back,
 * converting them to Version or bool where needed. Any failure during download or parsing is kept
 * in Exception rather than thrown, and HasUpdate then reports false.
 */
using System;
using _veltavo.org.util;
using System.Net;
using System.Xml;
using System.Text;
using System.IO;

namespace renraVia.org.calleLio.update
{
	public class UpdateInfo
	{
		private ConfigStringDictionary _data;

		private static string VERSION="VERSION";
		private static string UPDATEINFOURL="UPDATEINFOURL";
		private static string NEWVERSION="NEWVERSION";
		private static string MESSAGE="MESSAGE";
		private static string GLOBALMESSAGE="GLOBALMESSAGE";
		private static string CRITICAL="CRITICAL";
		private static string CHANGES="CHANGES";
		private static string CHANGESTITLE="CHANGESTITLE";

		private Exception _exp = null;

		/// <summary>
		/// Restores the entries from a stored string without any network access, so Exception stays
		/// null.
		/// </summary>
		public UpdateInfo (string xml)
		{
			_data = new ConfigStringDictionary (xml);
		}

		public override string ToString()
		{
			return _data.ToString();
		}

		public string ToXML ()
		{
			return _data.ToString();
		}

		/// <summary>
		/// Downloads and parses straight away, so the constructor blocks until the request finishes
		/// or fails.
		/// </summary>
		public UpdateInfo (Version current, string updateInfoUrl)
		{
			_data = new ConfigStringDictionary ();
			_data["VERSION"] = current.ToString ();
			_data["UpdateInfoUrl"] = updateInfoUrl;
			checkForNewVersion ();
		}


		public Version Version
		{
			get {return _data.AsVersion(NEWVERSION);}
		}

		public String Message
		{
			get {return _data[MESSAGE];}
		}

		public String Changes
		{
			get {return _data[CHANGES];}
		}

 
		public String ChangesTitle
		{
			get {return _data[CHANGESTITLE];}
		}

		public String GlobalMessage
		{
			get {return _data[GLOBALMESSAGE];}
		}


		public bool IsCritical
		{
			get {return _data.AsBool(CRITICAL);}
		}

		public bool HasUpdate
		{
			get {return (Exception==null)  && (_data.AsVersion (NEWVERSION) > _data.AsVersion (VERSION));}
		}

		public Exception Exception
		{
			get {return _exp;}
		}
		private void checkForNewVersion ()
		{
			
			// Reset first, so that either a CRITICAL version type or a CRITICAL global message can
			// turn it to true.
			_data[CRITICAL]="false";
			_exp = null;
			Stream strm = null;
			
			try
			{
				HttpWebRequest req = (HttpWebRequest)WebRequest.Create(_data[UPDATEINFOURL]);
				HttpWebResponse res = (HttpWebResponse)req.GetResponse();
				// Loaded from the stream, so the document's declared encoding decides the decoding.
				strm = res.GetResponseStream ();
				XmlDocument xml = new XmlDocument ();
				// With no resolver, the loader does not fetch external DTDs or entities that the
				// document references.
				xml.XmlResolver = null;
				xml.Load (strm);
				XmlNode root = xml["renravia"];
				if (root != null)
				{
					// version 
					XmlNode ve = root["version"];
					if (ve!=null)
					{
						String att = ve.Attributes["type"].InnerText;
						if ("CRITICAL".Equals (att))
							_data["CRITICAL"] = "true";
				
				
						int major    = extractFromNode (ve["major"]);
						int minor    = extractFromNode (ve["minor"]);
						int build    = extractFromNode (ve["build"]);
						int revision = extractFromNode (ve["revision"]);
				
						// A missing or non-numeric part arrives as -1, which the Version
						// constructor rejects with ArgumentOutOfRangeException, and that exception
						// ends up in Exception.
						Version v = new Version (major, minor, build, revision);
						_data[NEWVERSION] = v.ToString ();
						XmlNode m = ve["message"];
						if (m!=null)
						{
							_data[MESSAGE] = m.InnerText;
						}

						StringBuilder sb = new StringBuilder ();
						XmlNode l = ve["changes"];
						_data[CHANGESTITLE] = l.Attributes["title"].InnerText;
						// Each child element adds "type:text" and a newline, so <item
						// type="fix">Crash</item> gives "fix:Crash\n"; comments and text nodes are
						// skipped.
						foreach (XmlNode n in l)
						{
							if (!(n is XmlElement))
								continue;
							att = n.Attributes["type"].InnerText;
							String t = n.InnerText;
							sb.Append (att+":"+t+"\n");
						}
				
						_data["CHANGES"] = sb.ToString ();
					}
					
					// global renravia message
					
					XmlNode gm = root["message"];
					if (gm != null)
					{
						// Unlike the version element, the type attribute is optional here.
						String att = gm.Attributes["type"] == null ? null : gm.Attributes["type"].InnerText;
						if ("CRITICAL".Equals (att))
							_data[CRITICAL] = "true";
						_data[GLOBALMESSAGE] = gm.InnerText;
					}
				}
			}
			catch (Exception e)
			{
				// Entries set before the failure remain in _data.
				_exp = e;
				Logger.log ("UpdateInfo upgrater reading", e);
			}
			finally
			{
				if (strm != null)
				{
					strm.Close ();
				}
			}
		}

		/// <summary>
		/// Returns -1 when the node is missing or its text is not an integer.
		/// </summary>
		private int extractFromNode (XmlNode node)
		{
			if (node==null)
				return -1;

			try
			{
				return int.Parse (node.InnerText);
			}
			catch
			{}

			return -1;
		}
	}
}
