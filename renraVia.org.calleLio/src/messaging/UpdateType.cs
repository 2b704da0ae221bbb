/*
 * Tells list-update handlers whether an entry was added or updated.
 */
namespace renraVia.org.calleLio.messaging {
  public enum UpdateType {
    AddNew,
    Update
  }
}
