/*
 * Holds one FolderList per stored name and derives the combined lists on demand, so they never go
 * stale against their parts. Clone gives a copy of the stored lists, each made by
 * FolderList.Clone.
 */
using System;
using System.Collections;
using _veltavo.org.messaging;

namespace renraVia.org.calleLio.settings
{
  /// <summary>
  /// The folder lists by name. ALLGOOD (good folders and inboxes) and ALLBAD (junk training and
  /// junk folders) are built from the others on each read.
  /// </summary>
  public class Settings : ICloneable
  {
    public const string GOOD = "GOOD";
    public const string BAD = "BAD";
    public const string SPAM = "SPAM";
    public const string INBOXES = "INBOXES";
    public const string ALLGOOD = "ALLGOOD";
    public const string ALLBAD = "ALLBAD";
    /// <summary>
    /// These are the stored lists, in the order saveSettings writes them.
    /// </summary>
    internal static readonly string[] LISTS = { GOOD, BAD, SPAM, INBOXES };

    private Hashtable _lists = new Hashtable();

    public Settings()
    {
      foreach (string name in LISTS)
      {
        _lists[name] = new FolderList();
      }
    }

    public FolderList this[string name]
    {
      get
      {
        if (name == ALLGOOD)
          return join(GOOD, INBOXES);
        if (name == ALLBAD)
          return join(BAD, SPAM);
        // A name that was never stored gives null.
        return (FolderList)_lists[name];
      }
      set { _lists[name] = value; }
    }

    private FolderList join(string a, string b)
    {
      FolderList list = new FolderList();
      list.addFolderList(this[a]);
      list.addFolderList(this[b]);
      return list;
    }

    public Folder DefaultSPAM
    {
      get { return this[SPAM].Default; }
    }

    public Folder DefaultInbox
    {
      get { return this[INBOXES].Default; }
    }

    public object Clone()
    {
      Settings copy = new Settings();
      foreach (string name in LISTS)
      {
        // Only the four LISTS names are copied; a list stored under another name is left out of
        // the copy.
        copy._lists[name] = this[name].Clone();
      }
      return copy;
    }
  }
}
