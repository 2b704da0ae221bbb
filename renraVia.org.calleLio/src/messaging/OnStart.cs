/*
 * Parameterless start callback, raised when a message enters an empty queue.
 */
namespace renraVia.org.calleLio.messaging {
  public delegate void OnStart();
}
