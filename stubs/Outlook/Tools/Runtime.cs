// Stand-in for the add-in runtime's contracts (Microsoft.VisualStudio.Tools.Applications.Runtime):
// the attribute marking the add-in's startup class and the interfaces between runtime and add-in.
using System;

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
	[AttributeUsage( AttributeTargets.Class )]
	public sealed class StartupObjectAttribute : Attribute
	{
		public StartupObjectAttribute( int index )
		{
		}
	}

	/// <summary>
	/// What the runtime hands the add-in: IHostItemProvider, ICachedDataProvider.
	/// </summary>
	public interface IRuntimeServiceProvider
	{
		object GetService( Type serviceType );
	}

	/// <summary>
	/// Gives the host's object (the mail client's Application) behind a cookie.
	/// </summary>
	public interface IHostItemProvider
	{
		object GetHostObject( Type primaryType, string primaryCookie );
	}

	public interface ICachedDataProvider
	{
		bool IsCacheInitialized { get; }

		void FillCachedData( object hostItem );

		void StartCaching( object hostItem, string memberName );

		void StopCaching( object hostItem, string memberName );

		bool IsCached( object hostItem, string memberName );

		bool NeedsFill( object hostItem, string memberName );
	}

	/// <summary>
	/// The calls the runtime makes on the startup class, in this order; OnShutdown when the host closes.
	/// </summary>
	public interface IStartup
	{
		void Initialize();

		void FinishInitialization();

		void InitializeDataBindings();

		void OnShutdown();
	}
}
