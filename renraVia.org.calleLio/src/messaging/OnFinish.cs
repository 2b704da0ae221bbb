/*
 * Handler signature for finish events, receiving the FinishType that applied.
 */
namespace renraVia.org.calleLio.messaging {
  public delegate void OnFinish(FinishType type);
  
}
