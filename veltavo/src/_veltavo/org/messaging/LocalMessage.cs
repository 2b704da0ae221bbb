using System;

namespace _veltavo.org.messaging
{
	/// <summary>
	/// A message held in memory only, built from its headers, subject and bodies. It belongs
	/// to no folder, so it can be neither shown in the mail client nor moved or copied.
	/// </summary>
	[Serializable]
	public class LocalMessage : Message
	{
		public LocalMessage( string headers, string subject, string body, string htmlBody ) : base( null )
		{
			setHeaders( headers );
			Subject = subject;
			setBody( body );
			setHTMLBody( htmlBody );
		}

		public override void display()
		{
		}

		public override bool MoveMessage( Folder dest )
		{
			return false;
		}

		public override void CopyTo( Folder dest )
		{
		}
	}
}
