/*
 * Subclasses put their work in process(), which start runs on a new background STA thread. cancel
 * only sets a flag that process can poll through hasCanceleled; nothing interrupts the thread. run
 * turns the outcome into a FinishType and raises OnHasFinished on that worker thread.
 */
using System;
using System.Threading;
using renraVia.org.JMController;
using _veltavo.org.util;

namespace renraVia.org.calleLio.messaging
{
  /// <summary>
  /// Runs process() on its own thread. OnHasFinished reports Normal, or Aborted after a cancel or
  /// an error; IsRunning turns false once its handlers are done.
  /// </summary>
  public abstract class AbstractListProcessor : AbstractMessagesManager
  {
    public event OnFinish OnHasFinished;

    /// <summary>
    /// Volatile because the flags are written on one thread and read on another.
    /// </summary>
    private volatile bool _canceled = false;
    private volatile bool _running = false;

    protected AbstractListProcessor(JunkMessagesController theMessagesAI) : base(theMessagesAI)
    {
    }

    protected abstract void process();

    public void start()
    {
      _canceled = false;
      // Set before the thread starts, so IsRunning is already true when start returns.
      _running = true;
      Thread thread = new Thread(new ThreadStart(run));
      thread.Name = GetType().Name;
      thread.IsBackground = true;
      thread.SetApartmentState(ApartmentState.STA);
      thread.Start();
    }

    public void cancel()
    {
      _canceled = true;
    }

    protected bool hasCanceleled()
    {
      return _canceled;
    }

    public bool IsRunning
    {
      get { return _running; }
    }

    private void run()
    {
      FinishType type = FinishType.Normal;
      try
      {
        process();
        // A cancel that arrives while process is running reports Aborted even if process completes
        // normally.
        if (_canceled)
          type = FinishType.Aborted;
      }
      catch (Exception e)
      {
        Logger.log(GetType().Name, e);
        type = FinishType.Aborted;
      }
      // A handler's exception is logged and swallowed, so _running still turns false.
      try
      {
        if (OnHasFinished != null)
          OnHasFinished(type);
      }
      catch (Exception e)
      {
        Logger.log(GetType().Name, e);
      }
      _running = false;
    }
  }
}
