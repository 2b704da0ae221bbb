// Stand-in for the mail client's add-in runtime loader: opens the client's store, finds the add-in's
// startup class by its attribute, builds it with the runtime's services, starts it, shows the
// explorer window and raises Shutdown when that window closes. Like the mail client, it reports an
// add-in whose start fails, or whose handler fails on the window thread, and goes on.
using System;
using System.IO;
using System.Reflection;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookHost
{
	public class Loader : IRuntimeServiceProvider, IHostItemProvider
	{
		private Outlook.Application _application;

		public Loader( Outlook.Application application )
		{
			_application = application;
		}

		public object GetService( Type serviceType )
		{
			return serviceType == typeof( IHostItemProvider ) ? this : null;
		}

		public object GetHostObject( Type primaryType, string primaryCookie )
		{
			return _application;
		}

		/// <summary>
		/// Builds the add-in's startup class and makes the runtime's start calls on it.
		/// </summary>
		public IStartup Start( string addInFile )
		{
			foreach ( Type type in Assembly.LoadFrom( addInFile ).GetTypes() )
			{
				if ( type.IsDefined( typeof( StartupObjectAttribute ), false ) )
				{
					IStartup addIn = (IStartup) Activator.CreateInstance( type, new object[] { this } );
					addIn.Initialize();
					addIn.FinishInitialization();
					addIn.InitializeDataBindings();
					return addIn;
				}
			}
			throw new EntryPointNotFoundException( "No startup class in " + addInFile );
		}

		/// <summary>
		/// OutlookHost [STORE [ADDIN]]: STORE defaults to a copy of the sample store in the user's
		/// data folder, ADDIN to RenraViaOutlookAddin.dll beside this program.
		/// </summary>
		[STAThread]
		public static void Main( string[] args )
		{
			string home = AppDomain.CurrentDomain.BaseDirectory;
			string store = args.Length > 0 ? args[0] : Path.Combine( Environment.GetFolderPath(
				Environment.SpecialFolder.LocalApplicationData ), "OutlookStandIn" + Path.DirectorySeparatorChar + "Store" );
			if ( args.Length == 0 && !Directory.Exists( store ) )
			{
				copy( Path.Combine( home, "SampleStore" ), store );
			}
			Outlook.ApplicationClass application = new Outlook.ApplicationClass( store );
			System.Windows.Forms.Application.SetUnhandledExceptionMode( System.Windows.Forms.UnhandledExceptionMode.CatchException );
			System.Windows.Forms.Application.ThreadException += delegate( object sender, System.Threading.ThreadExceptionEventArgs e )
			{
				Console.Error.WriteLine( "Add-in handler failed: " + e.Exception );
			};
			IStartup addIn = null;
			try
			{
				addIn = new Loader( application ).Start( args.Length > 1 ? args[1] : Path.Combine( home, "RenraViaOutlookAddin.dll" ) );
			}
			catch ( Exception e )
			{
				Console.Error.WriteLine( "Add-in failed to start and is not loaded: " + e );
			}
			System.Windows.Forms.Application.Run( application.ActiveExplorer() );
			if ( addIn != null )
			{
				addIn.OnShutdown();
			}
		}

		private static void copy( string from, string to )
		{
			Directory.CreateDirectory( to );
			foreach ( string file in Directory.GetFiles( from ) )
			{
				File.Copy( file, Path.Combine( to, Path.GetFileName( file ) ) );
			}
			foreach ( string dir in Directory.GetDirectories( from ) )
			{
				copy( dir, Path.Combine( to, Path.GetFileName( dir ) ) );
			}
		}
	}
}
