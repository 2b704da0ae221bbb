/*
 * Progress callback signature: a type code, current and maximum counts, totals and a folder name.
 */
namespace renraVia.org.calleLio.messaging {
  public delegate void OnProgress(int type, int current, int max, int currentTotal, int maxTotal, string folder);
}
