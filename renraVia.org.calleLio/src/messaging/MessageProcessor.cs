/*
 * Runs incoming messages through a WorkQueue. Messages arrive from the session's new-mail event,
 * processNewMessage or processAsNewMessages and are enqueued. The queue's OnWork handler
 * classifies each message through JMC with BNR and adds the result to the command processor. It
 * then learns from the message by class, commits and raises OnHasUpdate. OnHasStarted fires when a
 * message enters an empty queue, and OnHasFinished(Normal) fires when the queue goes idle. On
 * errors the handler logs, suspends the session if one was given and shows a message box.
 */
using System;
using System.Collections;

using _veltavo.org.messaging;
using _veltavo.org.util;

namespace renraVia.org.calleLio.messaging
{
  /// <summary>
  /// takes care for a list off MailMessages
  /// </summary> 
  public class MessageProcessor : AbstractMessagesManager
  {
    public event OnStart OnHasStarted;
    public event OnFinish OnHasFinished;
    public event OnUpdate OnHasUpdate;

    CommandProcessor _cmd;
    Session _session;
    /// <summary>
    /// Counts processed messages across all calls; every 100th, such as the 100th and 200th,
    /// commits JMC and forces a garbage collection.
    /// </summary>
    private int workDone = 0;
    WorkQueue workQueue;

    public MessageProcessor(Session session, renraVia.org.JMController.JunkMessagesController theMessagesAI, CommandProcessor commandProcessor)
      : base(theMessagesAI)
    {
      _cmd = commandProcessor;
      workQueue = new WorkQueue("MessageProcessor");
      workQueue.OnWork += new
          ProcessWorkQueueItem(workQueue_OnWork);
      workQueue.OnIdle += new WorkerDelegate(workQueue_OnIdle);
      if (session != null)
      {
        _session = session;
        // Without a session nothing arrives automatically, and _session stays null, so the error
        // paths skip Suspend.
        session.OnNewMail += new Session.NewMailHandler(session_onNewMessage);
      }
    }

    
    private void session_onNewMessage(string text, Message aMessage)
    {
      processNewMessage(text, aMessage);
    }

    public void processNewMessage(string text, Message aMessage)
    {
      // The count check and Enqueue share one lock, so two callers of this method cannot both see
      // an empty queue.
      lock (workQueue)
      {
        //first message
        if (workQueue.Count == 0)
        {
          if(OnHasStarted!=null) OnHasStarted();
        }
        workQueue.Enqueue(aMessage);
      }
      
    }

    public void processNewMessageNow(string text, Message aMessage)
    {
      
      // Runs on the caller's thread, skips the queue and raises neither OnHasStarted nor
      // OnHasFinished.
      this.workQueue_OnWork(0, aMessage);
    }

    private void workQueue_OnWork(int remaining, object obj)
    {

      Message msg = (Message)obj;
      
      // Null items are skipped without being counted.
      if (msg != null)
      {
        try
        {
          /* learning */
          workDone++;
          if (workDone % 100 == 0)
          {
            /* commit data */
            JMC.Commit();
            
            GC.Collect();
          }

          renraVia.org.JMController.ClassifiedMessage cm = null;

          cm = JMC.classifyMessage(msg, renraVia.org.JMController.ClassifyMethod.BNR);
          _cmd.Add(cm);
          // The message is added to _cmd before learning and committed after it, so the learn or
          // delete commands are included in the commit.
          learn(cm);
          _cmd.commit();
          if (OnHasUpdate != null)
            OnHasUpdate(cm);

        }
        catch (Exception e)
        {
          Logger.log("Error on new Mail", e);
          if (_session != null)
            _session.Suspend();

          _cmd.commit();
          // The modal box blocks this thread until the user dismisses it.
          System.Windows.Forms.MessageBox.Show(e.Message, "Error on new Mail");
        }

      } //end if (msg != null)

    } //end workQueue_OnWork
    
    private void workQueue_OnIdle()
    {
      if (OnHasFinished != null)
        this.OnHasFinished(FinishType.Normal);              
    }

    private void learn(renraVia.org.JMController.ClassifiedMessage aMessage)
    {
      try
      {

        /* is Multithreaded! */
        lock (this)
        {
          StoppWatch sw = new StoppWatch();
          sw.Start();
          // Good, PossibleGood and Uncertain call LearnGood, Junk and PossibleJunk call
          // deleteMessage, and unlisted values do nothing.
          switch (aMessage.Class)
          {
            case renraVia.org.JMController.MessageClass.Good:
              _cmd.LearnGood(aMessage);
              Logger.log(aMessage.Message.Subject + " learnd Good in " + sw.Elapsed);
              break;
            case renraVia.org.JMController.MessageClass.PossibleGood:
              _cmd.LearnGood(aMessage);
              Logger.log(aMessage.Message.Subject + " learnd possible Good in " + sw.Elapsed);
              break;
            case renraVia.org.JMController.MessageClass.Junk:
              _cmd.deleteMessage(aMessage);
              Logger.log(aMessage.Message.Subject + " learnd Junk in " + sw.Elapsed);
              break;
            case renraVia.org.JMController.MessageClass.PossibleJunk:
              _cmd.deleteMessage(aMessage);
              Logger.log(aMessage.Message.Subject + " learnd possible Junk in " + sw.Elapsed);
              break;
            case renraVia.org.JMController.MessageClass.Uncertain:
              _cmd.LearnGood(aMessage);
              Logger.log(aMessage.Message.Subject + " is uncertain. Not trained");
              break;
              

          }
        }
      }
      catch (Exception e)
      {
        Logger.log("Error on new Mail learning", e);
        if (_session != null)
          _session.Suspend();
        
        System.Windows.Forms.MessageBox.Show(e.Message, "Error on new Mail learning");

      }
    }

    public void processAsNewMessages(IList messagesList)
    {



      // Each element is cast to Message, so an element of another type throws
      // InvalidCastException.
      foreach (Message m in messagesList)
      {
        this.processNewMessage("processAsNewMessage", m);
      }
    }
  }

}
