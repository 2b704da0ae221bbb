using renraVia.org.JMController.database;
using renraVia.org.JMController;
using _veltavo.org.messaging;

namespace renraVia.org.calleLio.messaging
{
  /// <summary>
  /// Delegates
  /// </summary>
  public delegate void DoMessageClassifyed(mood type, int count, ClassifiedMessage message);
}
