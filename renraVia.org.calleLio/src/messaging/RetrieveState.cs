using _veltavo.org.util;
using _veltavo.org.messaging;
using renraVia.org.calleLio.settings;

namespace renraVia.org.calleLio.messaging
{
  /// <summary>
  /// State defines if the retrieving thread is learning on start, only retrieving on 
  /// start or finishing the actions done on last shut down
  /// </summary>
  public enum RetrieveState
  {
    /// <summary>
    /// idle means the retrieving thread is neither retrieving nor finishing.
    /// </summary>
    idle,
    retrieve,
    finishing
  }
}
