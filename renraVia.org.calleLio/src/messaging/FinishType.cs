/*
 * Says how processing ended; MessageProcessor raises only Normal, when idle.
 */
namespace renraVia.org.calleLio.messaging {
  public enum FinishType {
    Normal,
    Finishing,
    Aborted
  }
}
