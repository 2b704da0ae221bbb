/*
 * Result states for opening a connection; showChangeDialog returns OK or Abort.
 */
namespace renraVia.org.JMController
{
	public	enum OpeningState { OK, Abort, NULL }
}
