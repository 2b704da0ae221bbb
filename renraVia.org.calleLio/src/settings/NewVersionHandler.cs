/*
 * Callback signature taking a System.Version, for new-version notifications.
 */
using System;

namespace renraVia.org.calleLio.settings
{
  public delegate void NewVersion(Version newVersion);
  
}
