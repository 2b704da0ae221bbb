using System;
using System.Collections;

namespace _veltavo.org.messaging
{
	/// <summary>
	/// A mail folder of a session. Two folders are the same when their full names are.
	/// </summary>
	[Serializable]
	public abstract class Folder : IEnumerable
	{
		private string _name;
		private string _fullName;

		public Folder( string name, string fullname )
		{
			_name = name;
			_fullName = fullname;
		}

		public string Name
		{
			get { return _name; }
		}

		public string FullName
		{
			get { return _fullName; }
		}

		public abstract int Count { get; }

		public abstract IEnumerator GetEnumerator();

		/// <summary>
		/// Adds a sub folder of that name; false when it cannot.
		/// </summary>
		public abstract bool Add( string folderName );

		/// <summary>
		/// Returns the messages that arrived since the last scan, each reported to newMail.
		/// </summary>
		public abstract IList scanForNewMessages( NewMailFeedback newMail );

		public abstract bool hasChanged();

		public override bool Equals( object obj )
		{
			Folder other = obj as Folder;
			return other != null && string.Equals( _fullName, other._fullName );
		}

		public override int GetHashCode()
		{
			return _fullName == null ? 0 : _fullName.GetHashCode();
		}

		public override string ToString()
		{
			return _fullName;
		}
	}

	/// <summary>
	/// Called for each new message a folder scan finds.
	/// </summary>
	public delegate void NewMailFeedback( string folderFullName, Message message );
}
