namespace renraVia.org.calleLio.settings
{
  /// <summary>
  /// A Structure that holds the locations for the 3 data store files in the 
  /// Filesystem
  /// </summary>
  public struct DataFiles
  {
    /// <summary>
    /// Path and Filename for the settings data structure
    /// </summary>
    public string SettingsFile;

    /// <summary>
    /// Path and Filename for the list of senders to exclude
    /// </summary>
    public string WhiteListFile;

    /// <summary>
    /// Path and Filename for the list of senders to include
    /// </summary>
    public string BlackListFile;
  }
}
