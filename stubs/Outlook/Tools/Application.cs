// Stand-in for the add-in runtime's host item (Microsoft.Office.Tools.Outlook.Application): the
// base class of the add-in, standing for the mail client's Application and raising Startup and
// Shutdown.
using System;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Host = Microsoft.Office.Interop.Outlook;

namespace Microsoft.Office.Tools.Outlook
{
	public class Application : Host.Application
	{
		private Host.Application _host;

		public event EventHandler Startup;

		public event EventHandler Shutdown;

		public Application( IHostItemProvider hostItemProvider, IRuntimeServiceProvider runtimeServiceProvider, string primaryCookie, object container, string identifier )
		{
			_host = (Host.Application) hostItemProvider.GetHostObject( typeof( Host.Application ), primaryCookie );
		}

		protected virtual void OnStartup()
		{
			EventHandler handler = Startup;
			if ( handler != null )
			{
				handler( this, EventArgs.Empty );
			}
		}

		public virtual void OnShutdown()
		{
			EventHandler handler = Shutdown;
			if ( handler != null )
			{
				handler( this, EventArgs.Empty );
			}
		}

		protected void BeginInit()
		{
		}

		protected void EndInit()
		{
		}

		public Host.NameSpace GetNamespace( string Type )
		{
			return _host.GetNamespace( Type );
		}

		public Host.Explorer ActiveExplorer()
		{
			return _host.ActiveExplorer();
		}
	}
}
