/*
 * Loads the folder lists from the FOLDERINF file when built and writes them back on saveSettings.
 * It also opens two registry-backed property sets on the same key: the user's, with defaults, and
 * the machine's, without. A caller may replace Current, and saveSettings then writes whatever
 * object it holds.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using Microsoft.Win32;
using _veltavo.org.messaging;
using _veltavo.org.util;
using renraVia.org.calleLio.factory;

namespace renraVia.org.calleLio.settings
{
  /// <summary>
  /// Keeps the folder settings in the FOLDERINF file, the user's properties under REG_KEY of the
  /// current user and the machine's under REG_KEY of the local machine.
  /// </summary>
  public class SettingManager : IFolderManager
  {
    private Session _session;
    private Settings _current;
    private UserProperties _properties;
    private UserProperties _localMaschineProperties;

    public SettingManager(Session session)
    {
      _session = session;
      string regKey = jcFactory.ApplicationData["REG_KEY"];
      StringDictionary defaults = new StringDictionary();
      defaults[UserProperties.DATABASE_STRING] = new renraVia.org.JMController.ConnectionInfo(
        renraVia.org.JMController.database.renravia.RenraViaDB.TYPENAME, jcFactory.ApplicationData["TOKENDB"]).ConfigString;
      defaults[UserProperties.AI_ALGORYTHM] = renraVia.org.JMController.JunkMessagesController.BAYESIAN;
      defaults[UserProperties.ADDRECOVERCONTACT] = "ASK";
      defaults[UserProperties.POP_NEWMAIL] = "true";
      defaults[UserProperties.POP_NEWVERSION] = "true";
      defaults[UserProperties.POPUP_UNCERTAIN] = "true";
      defaults[UserProperties.TRAINOPT_SYNCOUTLOOK] = "true";
      _properties = new UserProperties(Registry.CurrentUser, regKey, defaults);
      // With an empty defaults table, a machine property that was never written reads as null.
      _localMaschineProperties = new UserProperties(Registry.LocalMachine, regKey, new StringDictionary());
      loadSettings();
    }

    public Settings Current
    {
      get { return _current; }
      set { _current = value; }
    }

    public UserProperties Properties
    {
      get { return _properties; }
    }

    public UserProperties LocalMaschineProperties
    {
      get { return _localMaschineProperties; }
    }

    /// <summary>
    /// Layout: the number of lists, then each list's name followed by the list itself.
    /// </summary>
    public void saveSettings()
    {
      // FileMode.Create truncates any earlier file before the lists are written.
      using (BinaryWriter bw = new BinaryWriter(new FileStream(jcFactory.ApplicationData["FOLDERINF"], FileMode.Create)))
      {
        bw.Write(Settings.LISTS.Length);
        foreach (string name in Settings.LISTS)
        {
          bw.Write(name);
          // Each of the four names must have a list in Current, since the value is used without a
          // null check.
          _current[name].writeSetting(bw);
        }
      }
    }

    private void loadSettings()
    {
      _current = new Settings();
      string file = jcFactory.ApplicationData["FOLDERINF"];
      // With no file yet, the fresh Settings stays in place, and its four lists are empty.
      if (!File.Exists(file))
        return;
      try
      {
        using (BinaryReader br = new BinaryReader(new FileStream(file, FileMode.Open, FileAccess.Read)))
        {
          // Names are taken from the file as written, so a name outside LISTS is stored too.
          int count = br.ReadInt32();
          for (int i = 0; i < count; i++)
          {
            string name = br.ReadString();
            _current[name] = FolderList.create(br, _session);
          }
        }
      }
      catch (Exception e)
      {
        Logger.log("SettingManager: folder settings not read", e);
        // Any read error drops the lists read so far and falls back to empty ones.
        _current = new Settings();
      }
    }

    public bool isFolderInList(string folder, string list)
    {
      // Builds a GhostFolder from the name alone to test membership in the named list.
      return _current[list].contains(new GhostFolder(folder));
    }

    public IList getInboxFolders()
    {
      return _current[Settings.INBOXES].GetActiveFolders();
    }
  }
}
