/*
 * Runs the add-in inside Outlook. On Startup it checks for another Outlook process, shows a
 * splash, builds a console through the factory, takes its Outlook session and adds the junk-mail
 * menu and toolbar buttons, whose click handlers pass the selected messages to the console. The
 * generated members split setup into steps: the constructor keeps the runtime callback, Initialize
 * fetches services and registers the instance in Globals, FinishInitialization attaches the
 * Startup and Shutdown handlers, and InitializeDataBindings ends initialization. The
 * _outlookProcessExists flag set at startup decides both whether the console is built and whether
 * Shutdown disposes it.
 */
using System;
using System.Linq;
using System.Diagnostics;

namespace RenraViaOutlookAddin
{
    using System;
    using Office = Microsoft.Office.Core;
    using Outlook = Microsoft.Office.Interop.Outlook;
    using Microsoft.VisualStudio.Tools.Applications.Runtime;

    using _veltavo.org.util;
    using _veltavo.org.forms;
    using _veltavo.org.collections;

    using _veltavo.org.messaging.OutlookGlue;
    using _veltavo.org.messaging;
    using renraVia.org.calleLio.UI;
    using renraVia.org.calleLio.factory;
    using renraVia.org.calleLio.settings;
    using renraVia.org.calleLio.update;
    using renraVia.org.calleLio;
    using System.Security.Cryptography.X509Certificates;
    using System.Security.Permissions;
    using System.Runtime.InteropServices;
    






    /// <summary>
    /// The FullTrust demand means callers need full trust; the installer in this program grants
    /// FullTrust to the install folder through a machine-level code group.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false), Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObjectAttribute(0), System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed class RenraViaOutlookApplication : Microsoft.Office.Tools.Outlook.Application, Microsoft.VisualStudio.Tools.Applications.Runtime.IStartup
    {
        /// <summary>
        /// _con and _session are set only in Startup, and only when no other Outlook process was
        /// found; they stay null otherwise. The button handlers use them without checks, which
        /// holds because buttons are registered only after both were assigned.
        /// </summary>
        private renraVia.org.calleLio.jcConsole _con;
        private OutlookSession _session;

        /// <summary>
        /// Set once by doConnect and read again in Startup and Shutdown, so all three agree on
        /// whether the add-in is active.
        /// </summary>
        private bool _outlookProcessExists;

        /// <summary>
        /// Both are set to this instance in Startup; applicationObject is the value handed to the
        /// console factory.
        /// </summary>
        private object applicationObject;
        private object addInInstance;


        [DllImport("User32.dll")]
        public static extern int MessageBox(int h, string m, string c, int type);
        /// <summary>
        /// Shows a native message box with no owner window (handle 0), using the text as both body
        /// and caption; type 0 gives a box with only an OK button.
        /// </summary>
        public void msg(string message)
        {
            MessageBox(0, message, message, 0);
        }

        /// <summary>
        /// Counts processes named "Outlook": a single match gives false, two or more give true.
        /// </summary>
        private bool DoesOutlookProcessExists()
        {
            Process[] p = Process.GetProcessesByName("Outlook");
            return (p.Length > 1);
        }
        /// <summary>
        /// Only sets the flag and shows the splash; the console itself is built later in Startup. A
        /// splash failure is both shown and logged but does not stop startup.
        /// </summary>
        public void doConnect()
        {
            _outlookProcessExists = this.DoesOutlookProcessExists();
            if (!_outlookProcessExists)
            {
                try
                {

                    UIManager.showSplash();

                }
                catch (Exception e)
                {
                    msg("connect"+e.Message);
                    Logger.log("Connect:", e);
                }
            }
            else
            {
                Logger.log("Outlook process already exists ... renraVia not started:");
            }
        }

        /// <summary>
        /// Runs doConnect first because the flag it sets gates everything below. The finally block
        /// disposes the splash even when console creation or session lookup throws, and any such
        /// error is shown to the user rather than rethrown, so Outlook keeps running without the
        /// add-in's buttons.
        /// </summary>
        private void ThisApplication_Startup(object sender, System.EventArgs e)
        {

            this.doConnect();
            applicationObject = this;
            addInInstance = this;
            if (!_outlookProcessExists)
            {
                try
                {
                    // If this throws, _session stays null and initButtons is never reached, so no
                    // handler can run against a missing console.
                    this._con = jcFactory.CreateRenraViaConsole(this.applicationObject);
                    this._session = (OutlookSession)this._con.getSession();
                    this.initButtons();

                }
                catch (Exception ex)
                {
                    msg(ex.Message + "\n" + ex.StackTrace);
                }
                finally
                {
                    UIManager.disposeSplash();
                }

            }


        }

        private void ThisApplication_Shutdown(object sender, System.EventArgs e)
        {

            // This uses the same condition as Startup, so Dispose is called only on the path where
            // Startup created the console.
            if (!_outlookProcessExists && this._con != null)
            {
                this._con.Dispose();
            }

        }

        #region VSTO generiert

        /// <summary> 
        ///Erforderliche Methode für die Designerunterstützung. 
        ///Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        ///</summary> 
        private void InternalStartup()
        {
            // These handlers must be attached before OnStartup runs in FinishInitialization, or
            // ThisApplication_Startup would not receive the Startup event.
            this.Startup += new System.EventHandler(this.ThisApplication_Startup);
            this.Shutdown += new System.EventHandler(this.ThisApplication_Shutdown);

        }

        #endregion

        /// <summary>
        /// resetMenuBars runs before any button is added, and activateActiveButtons runs only after
        /// all of them. Each button binds a click delegate and, for the junk actions,
        /// Settings.ALLGOOD or Settings.ALLBAD; the other buttons pass null. Any failure is logged
        /// and swallowed, so Startup still reaches its finally block.
        /// </summary>
        private void initButtons()
        {
            try
            {
                try
                {
                    this._session.Explorer.resetMenuBars();
                    this._session.Explorer.addMenuButton(30003, "Delete as Junk!", 1786, new dButtonClick(this.buDeleteAsSpam_Click), Settings.ALLGOOD);
                    this._session.Explorer.addStandartButton("Delete Junk!", 1786, new dButtonClick(this.buDeleteAsSpam_Click), Settings.ALLGOOD);

                    this._session.Explorer.addMenuButton(30003, "Recover from Junk", 329, new dButtonClick(this.buTreatAsGood_Click), Settings.ALLBAD);
                    this._session.Explorer.addStandartButton("Recover Junk", 329, new dButtonClick(this.buTreatAsGood_Click), Settings.ALLBAD);

                    this._session.Explorer.addMenuButton(30004, "New Mail Explorer...", 45, new dButtonClick(this.buInbox_Click), null);

                    this._session.Explorer.addMenuButton(30007, "Config RenraVia...", null, new dButtonClick(this.buConfig_Click), null);

                    this._session.Explorer.addMenuButton(30131, "Add to RenraVia Contacts...", null, new dButtonClick(this.buAddContact_Click), Settings.ALLGOOD);
                    this._session.Explorer.addMenuButton(30131, "Add to RenraVia Blocked...", null, new dButtonClick(this.buAddBlocked_Click), Settings.ALLBAD);

                    this._session.Explorer.addStandartButton("Junk?", 172, new dButtonClick(this.buProbability_Click), null);
                    this._session.Explorer.addStandartButton("Rescan", 558, new dButtonClick(this.buTMR_Click), null);




                    this._session.Explorer.activateActiveButtons();
                }
                catch (Exception ex)
                {
                    Logger.log("Init Menus ", ex);
                }
            }
            catch (Exception ex)
            {
                Logger.log(ex.Message + "\n" + ex.StackTrace);
            }

        }

        /// <summary>
        /// Processes the selected messages one by one with a busy display updated per sender. If
        /// one message throws, the loop stops there: messages before it are already deleted as
        /// junk, and those after it are untouched. The display is closed in both catch and finally,
        /// so it is gone before the error box appears.
        /// </summary>
        private void buDeleteAsSpam_Click(string Ctrl, ref bool CancelDefault)
        {
            try
            {
                BuisyForm.DisplayBuisy("Delete messages as Junk...");

                int k = 0;
                foreach (Message current in this._session.getSelected())
                {
                    BuisyForm.DisplayBuisy("Delete message from " + current.FromAdress);
                    this._con.DeleteAsSpam(current, true);
                    k++;
                }
            }
            catch (Exception e)
            {
                BuisyForm.CloseDisplay();
                msg(e.Message);
            }
            finally
            {
                BuisyForm.CloseDisplay();
            }
        }

        /// <summary>
        /// Same flow as the delete handler, but each selected message goes through TreasAsGood; an
        /// error stops at that message and earlier ones stay recovered.
        /// </summary>
        private void buTreatAsGood_Click(string Ctrl, ref bool CancelDefault)
        {
            try
            {
                BuisyForm.DisplayBuisy("Recovering messages ...");

                int k = 0;
                foreach (Message current in this._session.getSelected())
                {
                    BuisyForm.DisplayBuisy("Recover message from " + current.FromAdress);
                    this._con.TreasAsGood(current, true);
                    k++;
                }
            }
            catch (Exception e)
            {
                BuisyForm.CloseDisplay();
                msg(e.Message);
            }
            finally
            {
                BuisyForm.CloseDisplay();
            }
        }
        /// <summary>
        /// Adds each selected message's sender to the contacts through the console, stopping at the
        /// first failure with earlier senders already added.
        /// </summary>
        private void buAddContact_Click(string Ctrl, ref bool CancelDefault)
        {
            try
            {
                BuisyForm.DisplayBuisy("Add Contacts ...");

                int k = 0;
                foreach (Message current in this._session.getSelected())
                {
                    BuisyForm.DisplayBuisy("Add " + current.FromAdress + " to Contacts");
                    this._con.AddContact(current);
                    k++;
                }
            }
            catch (Exception e)
            {
                BuisyForm.CloseDisplay();
                msg(e.Message);
            }
            finally
            {
                BuisyForm.CloseDisplay();
            }
        }
        /// <summary>
        /// Adds each selected message's sender to the blocked list through the console, stopping at
        /// the first failure with earlier senders already blocked.
        /// </summary>
        private void buAddBlocked_Click(string Ctrl, ref bool CancelDefault)
        {
            try
            {
                BuisyForm.DisplayBuisy("Block Senders ...");

                int k = 0;
                foreach (Message current in this._session.getSelected())
                {
                    BuisyForm.DisplayBuisy("Block Sender : " + current.FromAdress);
                    this._con.AddBlocked(current);
                    k++;
                }
            }
            catch (Exception e)
            {
                BuisyForm.CloseDisplay();
                msg(e.Message);
            }
            finally
            {
                BuisyForm.CloseDisplay();
            }
        }

        /// <summary>
        /// The handlers below only forward to the console; the console decides which messages or
        /// windows they act on.
        /// </summary>
        private void buInbox_Click(string Ctrl, ref bool CancelDefault)
        {
            this._con.showInboxExplorer();
        }

        private void buConfig_Click(string Ctrl, ref bool CancelDefault)
        {
            this._con.showSettings();
        }
        private void buEatSpam_Click(string Ctrl, ref bool CancelDefault)
        {
        }
        /// <summary>
        /// Bound to the "Junk?" toolbar button; the console reads the current selection itself.
        /// </summary>
        private void buProbability_Click(string Ctrl, ref bool CancelDefault)
        {
            this._con.showAnalysisFromSelectedMessages();
        }

        /// <summary>
        /// Bound to the "Rescan" toolbar button; the console reads the current selection itself.
        /// </summary>
        private void buTMR_Click(string Ctrl, ref bool CancelDefault)
        {
            this._con.rescanSelectedMessages();
        }



        #region autogenerated
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private global::Microsoft.VisualStudio.Tools.Applications.Runtime.IRuntimeServiceProvider RuntimeCallback;

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private global::Microsoft.VisualStudio.Tools.Applications.Runtime.IHostItemProvider HostItemHost;

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private global::Microsoft.VisualStudio.Tools.Applications.Runtime.ICachedDataProvider DataHost;

        private object missing = System.Type.Missing;
        /// <summary>
        /// NOTE: This constructor is for internal use only
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never), System.Diagnostics.DebuggerNonUserCode()]
        public RenraViaOutlookApplication(global::Microsoft.VisualStudio.Tools.Applications.Runtime.IRuntimeServiceProvider RuntimeCallback)
            :
                base(((global::Microsoft.VisualStudio.Tools.Applications.Runtime.IHostItemProvider)(RuntimeCallback.GetService(typeof(global::Microsoft.VisualStudio.Tools.Applications.Runtime.IHostItemProvider)))), RuntimeCallback, "Application", null, "ThisApplication")
        {
            this.RuntimeCallback = RuntimeCallback;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never), System.Diagnostics.DebuggerNonUserCode()]
        public void Initialize()
        {
            this.HostItemHost = ((global::Microsoft.VisualStudio.Tools.Applications.Runtime.IHostItemProvider)(this.RuntimeCallback.GetService(typeof(global::Microsoft.VisualStudio.Tools.Applications.Runtime.IHostItemProvider))));
            this.DataHost = ((global::Microsoft.VisualStudio.Tools.Applications.Runtime.ICachedDataProvider)(this.RuntimeCallback.GetService(typeof(global::Microsoft.VisualStudio.Tools.Applications.Runtime.ICachedDataProvider))));
            // The Globals setter accepts only the first value and throws NotSupportedException
            // afterwards, so Initialize can succeed only once per loaded Globals class.
            Globals.RenraViaOutlookApplication = this;
            System.Windows.Forms.Application.EnableVisualStyles();
            // Cached data is filled before controls, components and data are initialized, and
            // BeginInitialization comes last; it is paired with EndInitialization in
            // InitializeDataBindings.
            this.InitializeCachedData();
            this.InitializeControls();
            this.InitializeComponents();
            this.InitializeData();
            this.BeginInitialization();
        }


        [System.Diagnostics.DebuggerNonUserCode(), System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public void FinishInitialization()
        {
            this.InternalStartup();
            this.OnStartup();
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never), System.Diagnostics.DebuggerNonUserCode()]
        public void InitializeDataBindings()
        {
            // Binding runs before EndInitialization, so it still happens inside the
            // BeginInit/EndInit bracket opened in Initialize.
            this.BindToData();
            this.EndInitialization();
        }

        [System.Diagnostics.DebuggerNonUserCode(), System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public override void OnShutdown()
        {
            base.OnShutdown();
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never), System.Diagnostics.DebuggerNonUserCode()]
        private void InitializeCachedData()
        {
            // DataHost is null when the runtime offers no cached-data service; the method then
            // does nothing, and it fills data only when the host reports its cache as initialized.
            if ((this.DataHost == null))
            {
                return;
            }
            if (this.DataHost.IsCacheInitialized)
            {
                this.DataHost.FillCachedData(this);
            }
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never), System.Diagnostics.DebuggerNonUserCode()]
        private void InitializeData()
        {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never), System.Diagnostics.DebuggerNonUserCode()]
        private void BindToData()
        {
        }

        [System.Diagnostics.DebuggerNonUserCode(), System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private void StartCaching(string MemberName)
        {
            // StartCaching, StopCaching, IsCached and NeedsFill all use DataHost directly and
            // assume Initialize obtained a non-null one.
            this.DataHost.StartCaching(this, MemberName);
        }

        [System.Diagnostics.DebuggerNonUserCode(), System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private void StopCaching(string MemberName)
        {
            this.DataHost.StopCaching(this, MemberName);
        }

        [System.Diagnostics.DebuggerNonUserCode(), System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private bool IsCached(string MemberName)
        {
            return DataHost.IsCached(this, MemberName);
        }

        [System.Diagnostics.DebuggerNonUserCode(), System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private void BeginInitialization()
        {
            this.BeginInit();
        }

        [System.Diagnostics.DebuggerNonUserCode(), System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private void EndInitialization()
        {
            this.EndInit();
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never), System.Diagnostics.DebuggerNonUserCode()]
        private void InitializeControls()
        {
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never), System.Diagnostics.DebuggerNonUserCode()]
        private void InitializeComponents()
        {
        }

        #region Fehlererkennungshilfsprogramme

        [System.Diagnostics.DebuggerNonUserCode(), System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private bool NeedsFill(string MemberName)
        {
            return DataHost.NeedsFill(this, MemberName);
        }

        #endregion










        #endregion
    }
}
