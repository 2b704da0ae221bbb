using renraVia.org.JMController;

namespace renraVia.org.calleLio.messaging
{
  /// <summary>
  /// Base of the parts that work messages through the junk messages controller.
  /// </summary>
  public abstract class AbstractMessagesManager
  {
    private JunkMessagesController _jmc;

    protected AbstractMessagesManager(JunkMessagesController theMessagesAI)
    {
      _jmc = theMessagesAI;
    }

    public JunkMessagesController JMC
    {
      get { return _jmc; }
    }
  }
}
