/*
 * Trains the junk messages controller from whole folders. process sums the sizes of the non-ghost
 * good and junk folders into maxTotal, then learnFolder parses each message and learns it as good
 * or junk, and JMC.Commit closes the run. currentTotal and maxTotal span all folders, so each
 * progress report gives the place both in the folder and in the whole run.
 */
using System;
using System.Collections;
using renraVia.org.JMController;
using renraVia.org.JMController.database;
using _veltavo.org.messaging;
using _veltavo.org.util;

namespace renraVia.org.calleLio.messaging
{
  /// <summary>
  /// Learns every message of the good folders as good and of the junk folders as junk, on its
  /// own thread; GhostFolder entries are skipped.
  /// </summary>
  public class TrainingProcessor : AbstractListProcessor
  {
    public event OnProgress OnMakeProgress;

    private IList _goodFolders;
    private IList _junkFolders;
    private int currentTotal = 0;
    private int maxTotal = 0;

    public TrainingProcessor(IList goodFolders, IList junkFolders, JunkMessagesController theMessagesAI) : base(theMessagesAI)
    {
      _goodFolders = goodFolders;
      _junkFolders = junkFolders;
    }

    protected override void process()
    {
      Logger.log("Start TrainingProcessor");
      currentTotal = 0;
      maxTotal = 0;
      foreach (Folder f in _goodFolders)
        if (!(f is GhostFolder)) maxTotal += f.Count;
      foreach (Folder f in _junkFolders)
        if (!(f is GhostFolder)) maxTotal += f.Count;

      foreach (Folder f in _goodFolders)
        if (!(f is GhostFolder)) learnFolder(f, mood.Good);
      foreach (Folder f in _junkFolders)
        if (!(f is GhostFolder)) learnFolder(f, mood.Bad);
      // This is reached after a cancel too, so what was learned before it is still committed.
      JMC.Commit();
      Logger.log("Finish TrainingProcessor");
    }

    /// <summary>
    /// Progress is reported every ten messages and once after the folder.
    /// </summary>
    private void learnFolder(Folder f, mood type)
    {
      int current = 0;
      int max = f.Count;
      foreach (Message message in f)
      {
        // This breaks only this folder's loop; process still enters the later folders.
        if (hasCanceleled()) break;
        if (message != null)
        {
          ClassifiedMessage cm = JMC.classifyMessage(message, ClassifyMethod.PARSEONLY);
          if (type == mood.Good)
            JMC.learnGood(cm);
          else
            JMC.learnJunk(cm);
        }
        // The report comes before counting, so a folder of 25 messages reports at 0, 10 and 20,
        // then at 25 after the loop; a null message is still counted.
        if ((current % 10) == 0 && OnMakeProgress != null)
          OnMakeProgress(1, current, max, currentTotal, maxTotal, f.FullName);
        current++;
        currentTotal++;
      }
      if (OnMakeProgress != null)
        OnMakeProgress(1, current, max, currentTotal, maxTotal, f.FullName);
    }
  }
}
