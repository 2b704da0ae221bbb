/*
 * Parameterless callback signature; subscribers receive no data with the notification.
 */
namespace renraVia.org.calleLio.messaging {
  public delegate void OnProofDiscrepancy();
}
