using renraVia.org.JMController;
using _veltavo.org.messaging;

namespace renraVia.org.calleLio.messaging {
  /// <summary>
  /// Update Types for the UpdateMessageListView delegate defines the action
  /// that triggerd the update (for more detail see enum definition)
  /// </summary>

  public delegate void OnMessagesListUpdate(UpdateType type, ClassifiedMessage aMessage);
}
