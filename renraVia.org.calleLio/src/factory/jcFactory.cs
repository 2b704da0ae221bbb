/*
 * Builds the program's shared configuration and assembles the running console from its parts. A
 * lazily built AppData table maps keys to per-user files under a local application-data folder, to
 * files in the install folder, and to fixed names and web addresses. Its first read also starts
 * the logger. Version and service-pack text come from the executing assembly's version together
 * with the SP entry. CreateRenraViaConsole checks the installation, then wires the Outlook
 * session, settings, database, junk controller, processors, block lists and statistics into one
 * jcConsole.
 */
using System;
using renraVia.org.calleLio.settings;
using _veltavo.org.messaging;
using renraVia.org.JMController;
using renraVia.org.JMController.database;
using renraVia.org.calleLio.messaging;
using renraVia.org.calleLio.UI;
using renraVia.org.calleLio.update;
using _veltavo.org.util;
using System.IO;
using System.Windows.Forms;
using renraVia.org.JMController.blockList;
using _veltavo.org.forms;
using _veltavo.org.appInfo;
using System.Diagnostics;

namespace renraVia.org.calleLio.factory
{
    public sealed class jcFactory
    {
        /// <summary>
        /// Stays null until ApplicationData is first read, then holds the one shared table for the
        /// life of the process.
        /// </summary>
        private static AppData _appData = null;
        public static AppData ApplicationData
        {
            get{
                if(_appData == null){
                    _appData = new AppData();
                    _appData["ROOT"] = RootDir + "\\";
                    // Reading ApplicationData here does not rebuild the table, because _appData is
                    // already set, so it returns the instance being filled.
                    _appData["TOKENDB"] = ApplicationData["ROOT"] + "token.storage";
                    _appData["CACHEDB"] = ApplicationData["ROOT"] + "hrefs.cache";
                    _appData["FOLDERINF"] = ApplicationData["ROOT"] + "folder.inf";
                    _appData["STATTINF"] = ApplicationData["ROOT"] + "statistic.inf";
                    _appData["OUTLOOKINF"] = ApplicationData["ROOT"] + "outlookfolder.inf";
                    _appData["WHITELIST"] = ApplicationData["ROOT"] + "white.lst";
                    _appData["BLACKLIST"] = ApplicationData["ROOT"] + "black.lst";
                    _appData["REG_KEY"] = @"Software\renravia.org\RenraVia";
                    string installDir = Updater.InstallPath;
                    // The install path is joined with no separator added, so these entries are
                    // only correct if InstallPath already ends with one.
                    _appData["FEATURES_DB"] = installDir + "features.dat";
                    _appData["FEATURES_DB_EXTENSION"] = installDir + "features.ext";
                    _appData["MSSQL_CREATE"] = installDir + "renravia.renravel";
                    _appData["UPDATEDOWNLOADNAME"] = "http://download.vendor.example/ForOutlook";
                    _appData["NAME"] = "RenraVia 2006";
                    _appData["SP"] = "0";
                    _appData["COPYRIGHT"] = "Copyright(c)2003-2006 by vendor.example";
                    _appData["URL"] = "http://www.vendor.example";
                    _appData["UPDATEINFOURL"] = "http://sys.vendor.example/update2.xml.asp";
                    // The log is written into the same per-user root folder that holds the data
                    // files.
                    Logger.initNewLogger("renraVia", _appData["ROOT"]);
                }
                return _appData;
            }
        }
        public static string RootDir
        {
            get
            {
                // Computed on every read rather than cached; the folder is created when missing,
                // so callers can build file paths under it right away.
                string rootDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\renraVia";
                if (!Directory.Exists(rootDir))
                {
                    Directory.CreateDirectory(rootDir);
                }
                return rootDir;
            }
        }
        public static Version VERSION = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
        /// <summary>
        /// Private, so the class is used only through its static members.
        /// </summary>
        private jcFactory()
        {
        }

        /// <summary>
        /// Combines the SP entry with the assembly's minor and revision numbers. For example, SP 2
        /// with minor 2 gives "Service Pack 2"; SP 2, minor 3 and revision 7 gives "Service Pack 2
        /// Update 7"; SP 0 with minor 0 gives ""; SP 0, minor 1 and revision 5 gives "Update 5".
        /// </summary>
        public static string ServicePackInfo
        {
            get
            {
                string spVerion = ApplicationData["SP"];
                int spNr = 0;
                int spVMinor = VERSION.Minor;
                int spVRev = VERSION.Revision;
                
                if (spVerion != null)
                {
                    // A non-numeric SP value makes int.Parse throw a FormatException.
                    spNr = int.Parse(spVerion);
                }

                if (spNr>0)
                {
                    if (spNr == spVMinor)
                    {
                        return "Service Pack " + spNr;
                    }
                    else
                    {
                        return "Service Pack " + spNr + " Update " + spVRev;
                    }
                }
                else
                {
                    if (spNr == spVMinor)
                    {
                        return "";
                    }
                    else
                    {
                        return "Update " + spVRev;
                    }
                }
            }
        }
        /// <summary>
        /// opens the online version check for the current versiónnumber
        /// </summary>
        public static void CheckVersioOnWeb()
        {
            string url = ApplicationData["URL"] + "/version.asp?ver=" + VERSION.ToString();
            System.Diagnostics.Process.Start(url);
        }
        public delegate void CallMe();
        public static void GoHomePage()
        {
            startUpHomePage();
        }
        public static void startUpHomePage()
        {
            Process.Start(ApplicationData["URL"]);
        }

        /// <summary>
        /// creates a console object out of the specified components
        /// </summary>
        /// <param name="applicationObject">the Outlook application object, or null</param>
        /// <returns>the assembled console</returns>
        public static jcConsole CreateRenraViaConsole(object applicationObject)
        {
            Logger.log("Installation check");
            Logger.log("------------------");
            Logger.log("InstallDir       :" + Updater.InstallPath);
            Logger.log("Directory.Exists :" + Directory.Exists(Updater.InstallPath));
            // A null path is tested before Directory.Exists, and the user sees a message before
            // the exception stops the console from being built.
            if (Updater.InstallPath == null || (!Directory.Exists(Updater.InstallPath)))
            {
            	Logger.log("RenraVia is not properly installed. Please reinstall RenraVia!");
                MessageBox.Show("RenraVia is not properly installed. Please reinstall RenraVia!");
                throw new Exception("RenraVia is not properly installed. Please reinstall RenraVia!");
            }
            Logger.log("------------------");
            _veltavo.org.messaging.OutlookGlue.OutlookSession os = null;
            // Set up before any Outlook session or add-in control is created.
            BuisyForm.InitGUIThread();
            AddInUC addInUC = null;
            // With an Outlook application object the session is tied to a new add-in control;
            // without one, a session is built from the folder file alone.
            if (applicationObject != null)
            {
                addInUC= new AddInUC();
                os = new _veltavo.org.messaging.OutlookGlue.OutlookSession(applicationObject, addInUC, ApplicationData["OUTLOOKINF"]);
            }
            else
            {
                os = new _veltavo.org.messaging.OutlookGlue.OutlookSession(ApplicationData["OUTLOOKINF"]);
            }
            SettingManager settingManager = new SettingManager(os);
            JCConnection database = new JCConnection();
            database.Properties[SQLDatabase.MSSQL_create_file] = ApplicationData["MSSQL_CREATE"];

            // The algorithm name stored in the user's settings selects how the junk controller
            // classifies messages.
            string algorythm = settingManager.Properties.AsString(UserProperties.AI_ALGORYTHM);
            JunkMessagesController jmController = new JunkMessagesController(database, algorythm);
            CommandProcessor commandProcessor = new CommandProcessor(settingManager, jmController);
            MessageProcessor mp = new MessageProcessor(os, jmController, commandProcessor);
            // The session and the settings manager refer to each other, so the manager is handed
            // back to the session only after it has been built from it.
            os.setSettingManager(settingManager);
            // Outlook's own junk-senders file under the roaming application-data folder feeds the
            // blacklist, next to the program's black.lst.
            string junkFileName = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)+"\\Microsoft\\Outlook\\Junk Senders.txt";
            BlockListManager ban = new BlockListManager(ApplicationData["WHITELIST"], new OutlookContactsProvider(os),
                ApplicationData["BLACKLIST"],new FileBasedContactProvider(junkFileName));
            StatisticManager sm = new StatisticManager(database, mp);

            jcConsole console = new jcConsole(database, os, jmController, mp, settingManager, ban, commandProcessor, sm);
            if (addInUC != null)
            {
                // Completes the link from the add-in control back to the console, which could only
                // be made once the console existed.
                addInUC.setConsole(console);
            }
            return console;
        }

    }
}
