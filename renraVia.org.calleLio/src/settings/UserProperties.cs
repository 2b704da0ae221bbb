/*
 * Reads and writes named string values of one registry key under a given hive. The key is opened
 * afresh on each call, so nothing is cached, and AsBool reads the same strings as flags.
 */
using System;
using System.Collections.Specialized;
using Microsoft.Win32;

namespace renraVia.org.calleLio.settings
{
  /// <summary>
  /// String properties kept as the values of one registry key. A property never written reads
  /// its default.
  /// </summary>
  public class UserProperties
  {
    public const string IsINSTALLED = "IsINSTALLED";
    public const string DATABASE_STRING = "DATABASE_STRING";
    public const string AI_ALGORYTHM = "AI_ALGORYTHM";
    public const string AI_USE_DoubleTokens = "AI_USE_DoubleTokens";
    public const string AI_USE_UseTokenDegenerator = "AI_USE_UseTokenDegenerator";
    /// <summary>
    /// ASK, ADD or DISABLED: what recovering a message does with its sender.
    /// </summary>
    public const string ADDRECOVERCONTACT = "ADDRECOVERCONTACT";
    public const string POP_NEWMAIL = "POP_NEWMAIL";
    public const string POP_NEWVERSION = "POP_NEWVERSION";
    public const string POPUP_GOOD = "POPUP_GOOD";
    public const string POPUP_UNCERTAIN = "POPUP_UNCERTAIN";
    public const string POPUP_JUNK = "POPUP_JUNK";
    public const string TRAINOPT_SYNCOUTLOOK = "TRAINOPT_SYNCOUTLOOK";
    public const string TRAINOPT_MAKEBACKUP = "TRAINOPT_MAKEBACKUP";

    private RegistryKey _hive;
    private string _key;
    private StringDictionary _defaults;

    public UserProperties(RegistryKey hive, string key, StringDictionary defaults)
    {
      _hive = hive;
      _key = key;
      _defaults = defaults;
    }

    public string AsString(string name)
    {
      using (RegistryKey key = _hive.OpenSubKey(_key))
      {
        object value = (key == null) ? null : key.GetValue(name);
        // A missing key or value falls back to the default table, which gives null when it has no
        // entry either.
        if (value == null)
          return _defaults[name];
        return value.ToString();
      }
    }

    public bool AsBool(string name)
    {
      string value = AsString(name);
      // For example, " True " gives true, while "yes", "1" or a missing value give false.
      return value != null && "true".Equals(value.Trim().ToLower());
    }

    public void setProperty(string name, string value)
    {
      // CreateSubKey opens the key for writing, creating it first when it is absent.
      using (RegistryKey key = _hive.CreateSubKey(_key))
      {
        key.SetValue(name, value);
      }
    }
  }
}
