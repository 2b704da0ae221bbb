/*
 * Represents a disabled folder that holds and accepts nothing. Add refuses every name, scans find
 * no messages, it never reports a change, Count is -1, and ToString puts "[Disabled]" before the
 * name.
 */
using System;
using System.Collections;

namespace _veltavo.org.messaging
{
	/// <summary>
	/// Summary description for GhostFolder.
	/// </summary>
	public class GhostFolder : Folder
	{
		protected int _lastUnreadCount = -1;
		protected DateTime _lastNewMessagesScan = DateTime.Now;

		public override IEnumerator GetEnumerator()
		{
			// Callers must check for null before iterating, since there is no enumerator to walk.
			return null;
		}

		public GhostFolder( string fullname ) : base( fullname, fullname )
		{
		}

		public override bool Add( string folderName )
		{
			return false;
		}

		public override IList scanForNewMessages( NewMailFeedback newMail )
		{
			return new ArrayList();
		}

		public override bool hasChanged()
		{
			return false;
		}

		public override int Count
		{
			get
			{
				return -1;
			}
		}

		public override string ToString()
		{
			return "[Disabled]" + base.ToString();
		}
	}
}
