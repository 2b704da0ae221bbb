using System;
using System.Collections;
using renraVia.org.JMController;
using renraVia.org.JMController.database;
using renraVia.org.calleLio.commands;
using renraVia.org.calleLio.settings;
using _veltavo.org.messaging;
using _veltavo.org.util;

namespace renraVia.org.calleLio.messaging
{
  /// <summary>
  /// Queues the commands decided for messages and executes them on commit. It keeps the last
  /// classification of each message it was given.
  /// </summary>
  public class CommandProcessor : AbstractMessagesManager
  {
    private SettingManager _settings;
    private ArrayList _queue = new ArrayList();
    private Hashtable _classified = new Hashtable();

    public CommandProcessor(SettingManager settings, JunkMessagesController theMessagesAI) : base(theMessagesAI)
    {
      _settings = settings;
    }

    public void Add(ClassifiedMessage aMessage)
    {
      lock (this)
      {
        _classified[aMessage.Message] = aMessage;
      }
    }

    /// <summary>
    /// Good and possibly good messages are learned good; an uncertain one stays untrained until
    /// the user decides.
    /// </summary>
    public void LearnGood(ClassifiedMessage aMessage)
    {
      if (aMessage.Class == MessageClass.Uncertain)
        return;
      enqueue(new RecoverJunk(aMessage, _settings, JMC));
    }

    public void deleteMessage(ClassifiedMessage aMessage)
    {
      enqueue(new DeleteJunk(aMessage, _settings, JMC));
    }

    public void deleteMessage(Message aMessage)
    {
      deleteMessage(classified(aMessage));
    }

    public void recoverMessage(Message aMessage)
    {
      enqueue(new RecoverJunk(classified(aMessage), _settings, JMC));
    }

    private void enqueue(jcCommand command)
    {
      lock (this)
      {
        _queue.Add(command);
      }
    }

    /// <summary>
    /// Executes the queued commands in order; a failing one is logged and the rest still run.
    /// </summary>
    public void commit()
    {
      ArrayList commands;
      lock (this)
      {
        commands = _queue;
        _queue = new ArrayList();
      }
      foreach (jcCommand command in commands)
      {
        try
        {
          command.execute();
        }
        catch (Exception e)
        {
          Logger.log("CommandProcessor: " + command.GetType().Name, e);
        }
      }
    }

    /// <summary>
    /// A queued command decides first, then how the message was learned, then its last
    /// classification.
    /// </summary>
    public MessageClass getActualMessageClass(Message aMessage)
    {
      lock (this)
      {
        for (int i = _queue.Count - 1; i >= 0; i--)
        {
          jcCommand command = (jcCommand)_queue[i];
          if (command.Message.Message.Equals(aMessage))
            return (command is DeleteJunk) ? MessageClass.Junk : MessageClass.Good;
        }
      }
      mood trained = JMC.IsMessageTrained(aMessage);
      if (trained == mood.Good)
        return MessageClass.Good;
      if (trained == mood.Bad)
        return MessageClass.Junk;
      return classified(aMessage).Class;
    }

    /// <summary>
    /// Classifies the message again after its sender joined or left a block list.
    /// </summary>
    public void ReClassifyBlockLists(Message aMessage)
    {
      ClassifiedMessage cm = JMC.classifyMessage(aMessage, ClassifyMethod.BNR);
      lock (this)
      {
        _classified[aMessage] = cm;
      }
    }

    private ClassifiedMessage classified(Message aMessage)
    {
      lock (this)
      {
        ClassifiedMessage cm = (ClassifiedMessage)_classified[aMessage];
        if (cm != null)
          return cm;
      }
      ClassifiedMessage fresh = JMC.classifyMessage(aMessage, ClassifyMethod.BNR);
      Add(fresh);
      return fresh;
    }
  }
}
