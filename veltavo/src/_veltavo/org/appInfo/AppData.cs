using System.Collections.Specialized;

namespace _veltavo.org.appInfo
{
	/// <summary>
	/// The application's named paths and constants; keys are case-insensitive.
	/// </summary>
	public class AppData : StringDictionary
	{
	}
}
