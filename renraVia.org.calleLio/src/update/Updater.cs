using Microsoft.Win32;

namespace renraVia.org.calleLio.update
{
	/// <summary>
	/// The folder the installer put the program in, kept under the machine's registry key.
	/// </summary>
	public class Updater
	{
		private const string REG_KEY = @"Software\renravia.org\RenraVia";
		private const string INSTALLPATH = "InstallPath";

		public static string InstallPath
		{
			get
			{
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey(REG_KEY))
				{
					return (key == null) ? null : (string)key.GetValue(INSTALLPATH);
				}
			}
			set
			{
				using (RegistryKey key = Registry.LocalMachine.CreateSubKey(REG_KEY))
				{
					key.SetValue(INSTALLPATH, value);
				}
			}
		}
	}
}
