/*
 * Enumerates four command outcomes: Recover, Delete, None and Unknown.
 */
namespace renraVia.org.calleLio.commands
{
  public enum commandUsed
  {
    Recover,
    Delete,
    None,
    Unknown
  }
}
