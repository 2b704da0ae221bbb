/*
 * Delegate signature for handlers that receive an UpdateInfo notification.
 */
using renraVia.org.calleLio.update;

namespace renraVia.org.calleLio.UI {
  public delegate void DoOnUpdate(UpdateInfo uinfo);

}
