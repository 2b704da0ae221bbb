using renraVia.org.JMController;

namespace renraVia.org.calleLio.messaging {
  /// <summary>
  /// delegates for the event handlers
  /// </summary>
  public delegate void OnUpdate(ClassifiedMessage aMessage);
}
