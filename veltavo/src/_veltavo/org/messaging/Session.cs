using System;
using System.Collections;

namespace _veltavo.org.messaging
{
	/// <summary>
	/// A connection to a mail store: its folders, the selected messages and the new mail.
	/// </summary>
	public abstract class Session : IDisposable
	{
		public delegate void NewMailHandler( string text, Message aMessage );

		public delegate void SelectionFeedback( Message aMessage );

		public event NewMailHandler OnNewMail;

		/// <summary>
		/// The folder of that full name, or null.
		/// </summary>
		public abstract Folder this[ string fullName ] { get; }

		/// <summary>
		/// Lets the user choose a folder; null when cancelled.
		/// </summary>
		public abstract Folder pick();

		public abstract IList getSelected();

		/// <summary>
		/// Hands each selected message to the feedback.
		/// </summary>
		public virtual void getSelected( SelectionFeedback feedback )
		{
			foreach ( Message message in getSelected() )
			{
				feedback( message );
			}
		}

		public abstract void scanForNewMessages();

		public abstract void Suspend();

		public abstract void Resume();

		/// <summary>
		/// The e-mail addresses of the store's contacts.
		/// </summary>
		public abstract IList getContactsEmails();

		public abstract void Dispose();

		protected void raiseNewMail( string text, Message aMessage )
		{
			NewMailHandler handler = OnNewMail;
			if ( handler != null )
			{
				handler( text, aMessage );
			}
		}
	}
}
