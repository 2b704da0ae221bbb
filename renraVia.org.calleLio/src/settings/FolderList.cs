/*
 * Holds an ordered folder list and the index of a default folder. writeSetting saves the index, a
 * count and each full name. When create loads a name that the Session cannot find, it puts in a
 * GhostFolder instead. GetFolders therefore keeps every saved entry, while GetActiveFolders and
 * Default hide the ghosts.
 */
using System;
using System.Collections;
using System.IO;

using _veltavo.org.messaging;
using _veltavo.org.util;

namespace renraVia.org.calleLio.settings
{
  public class FolderList : ICloneable
  {
    private ArrayList _folders;
    /// <summary>
    /// -1 means no default; setDefault stores any index unchecked, so the getter checks the range.
    /// </summary>
    private int _default = -1;

    internal FolderList(IList folders)
    {
      // The caller's list itself is kept, not copied, and it must be an ArrayList or the cast
      // throws.
      _folders = (ArrayList)folders;
    }

    public FolderList()
    {
      _folders = new ArrayList();
    }

    public Folder Default
    {
      get
      {
        // With 3 folders, index 3 returns null because 3+1 > 3, while index 2 passes.
        if (_default < 0 || _default + 1 > _folders.Count)
          return null;
        if (_folders[_default] is GhostFolder)
        {
          return null;
        }
        return (Folder)_folders[_default];
      }
      set
      {
        // IndexOf gives -1 for a folder not in the list, which clears the default.
        _default = _folders.IndexOf(value);
      }
    }

    public object Clone()
    {
      FolderList newList = new FolderList();
      newList._default = _default;
      // Shallow copy: both lists share the same folder objects.
      newList._folders = (ArrayList)_folders.Clone();
      return newList;
    }

    public void setDefault(int index)
    {
      _default = index;
    }

    public void addFolderList(FolderList list)
    {
      foreach (Folder folder in list._folders)
      {
        addFolder(folder);
      }
    }

    public void addFolder(Folder folder)
    {
      if (folder != null && !contains(folder))
      {
        _folders.Add(folder);
      }
    }

    public void removeFolder(Folder folder)
    {
      int index = _folders.IndexOf(folder);
      // Example: with [A,B,C] and default 2, removing A shifts the default to 1, still C, and
      // removing C clears it.
      _folders.Remove(folder);
      if (index == _default)
        _default = -1;
      else if (index >= 0 && index < _default)
        _default--;
    }

    public void removeFolder(string folder)
    {
      // The GhostFolder is only a key; Remove deletes an element only if it compares equal.
      removeFolder(new GhostFolder(folder));
    }

    public void clear()
    {
      _folders.Clear();
    }

    public bool contains(Folder f)
    {
      return _folders.Contains(f);
    }

    public void writeSetting(BinaryWriter bw)
    {
      // create reads in this exact order: default index, count, then one name string per folder.
      bw.Write(_default);
      bw.Write(_folders.Count);
      foreach (Folder folder in _folders)
      {
        bw.Write(folder.FullName);
      }
    }

    public IList GetFolders()
    {
      return _folders;
    }

    public IList GetActiveFolders()
    {
      ArrayList li = new ArrayList();
      foreach (Folder folder in _folders)
      {
        if (!(folder is GhostFolder))
        {
          li.Add(folder);
        }
      }

      return li;
    }

    public bool valid()
    {
      // Ghost folders count too.
      if (_folders.Count < 1) return false;
      return true;
    }

    public static FolderList create(BinaryReader br, Session session)
    {
      FolderList ret = new FolderList();

      try
      {
        ret.setDefault(br.ReadInt32());

        int count = br.ReadInt32();

        for (int i = 0; i < count; i++)
        {
          string fName = br.ReadString();
          Logger.log("DEBUG bevore loaded " + fName);
          Folder f = session[fName];
          if (f == null)
          {
            f = new GhostFolder(fName);
          }
          Logger.log("loaded " + f);
          if (f != null)
          {
            ret.addFolder(f);
          }
        }
        return ret;
      }
      catch (System.Exception ex)
      {
        Logger.log("Exception in load Folder List " + ex.ToString());
        throw ex;
      }
    }

    public override string ToString()
    {
      string ret = "";
      foreach (Folder f in _folders)
      {
        // Example output: "Inbox;\nSent;\n".
        ret = ret + f.FullName + ";\n";
      }
      return ret;
    }


  }
}
