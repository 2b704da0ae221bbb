/*
 * Checks a remote endpoint for new versions in the background and reports the result through a
 * tray notification icon with a small context menu. checkForNewVersion stores the current version
 * and URLs, then queues work on a LoopWorker. The worker's handler builds a query URL, fetches an
 * UpdateInfo, and, if the fetched version is newer than the last one accepted, raises OnUpdate and
 * shows the balloon on the UI thread. The form itself stays minimized and out of the taskbar, so
 * only the notify icon is visible. The menu items start the download, run the web version check,
 * or hide the icon.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using renraVia.org.calleLio.factory;
using renraVia.org.calleLio.settings;
using renraVia.org.calleLio.update;

using _veltavo.org.util;

namespace renraVia.org.calleLio.UI {
    public class AutoUpdate : Form{
        /// <summary>
        /// Lets showUpdateInfo call itself again through Invoke when it is reached from the worker
        /// thread.
        /// </summary>
        public delegate void CB_showUpdateInfo( UpdateInfo upinfo );
        private NotifyIcon notifyIcon1;
        private IContainer components = null;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem downloadNewRenraViaToolStripMenuItem;
        private ToolStripMenuItem checkVersionOnWebToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem dismissedToolStripMenuItem;

        private Version _thisVersion;
        private string _updateInfoUrl;
        private string _downloadURL;
        private LoopWorker _worker;
        private jcConsole _con;
        /// <summary>
        /// Holds the last UpdateInfo accepted, so the same or an older version does not notify
        /// twice.
        /// </summary>
        private UpdateInfo _upinfo;

        public UpdateInfo Upinfo {
            get { return _upinfo; }
            set { _upinfo = value; }
        }
        public event DoOnUpdate OnUpdate;
        /// <summary>
        /// Until checkForNewVersion runs, _thisVersion is a default Version and the URL fields are
        /// null. The worker is set to pause 5000 ms between work items.
        /// </summary>
        public AutoUpdate( jcConsole con ) {
            _con = con;
            InitializeComponent();
            _thisVersion = new Version();
            _worker = new LoopWorker( "AutoUpdate Connector" );
            _worker.IntervalPauseTime = 5000;
            _worker.OnWork += new WorkerDelegate( this._worker_OnWork );
        }

        /// <summary>
        /// This must run before the worker does any work, because it sets the fields that the
        /// handler reads. Each call queues one more work item.
        /// </summary>
        public void checkForNewVersion( Version current, string updateInfoUrl, string downloadURL, bool forceCheck ) {
            _thisVersion = current;
            _updateInfoUrl = updateInfoUrl;
            _downloadURL = downloadURL;
            _worker.newWork();
        }

        private void _worker_OnWork() {
            try {
                StringDictionary info = _con.AI_Info;
                string currentVersion = _thisVersion.ToString();
                string userName = Environment.UserDomainName + "." + Environment.UserName;
                // The query carries the current version as old, "domain.user" as new, and
                // "dbstat:good:junk" as performance. For example, version 1.2 gives
                // "?old=1.2&new=DOM.user&performance=...".
                string requestUrl = _updateInfoUrl + "?old=" + currentVersion + "&new=" + userName + "&performance=" + 
                                                                                         _con.StatisticManager.DatabaseStatistic.ToString() + 
                                                                                         ":" + info[ "GOODMESSAGES" ] + 
                                                                                         ":" + info[ "JUNKMESSAGES" ];
                UpdateInfo upinfo = new UpdateInfo( _thisVersion, requestUrl );
                // When the fetch fails, more work is queued, so the check runs again after the
                // worker's pause.
                if ( upinfo.Exception != null ) {
                    _worker.newWork();
                    return;
                }
                Logger.log( "Got Update Info :" + upinfo );
                // The first result is always accepted. After that, only a strictly greater version
                // gets through: stored 1.2 and fetched 1.2 shows nothing, while fetched 1.3 shows
                // the balloon.
                if ( _upinfo == null || _upinfo.Version < upinfo.Version ) {
                    // OnUpdate runs on the worker thread, before _upinfo is replaced.
                    if ( OnUpdate != null ) OnUpdate( upinfo );
                    _upinfo = upinfo;
                    showUpdateInfo( upinfo );
                }
            } catch ( Exception ex ) {
                // Any other exception during the check also queues a retry.
                Logger.log( "AutoUpdate Fechtch", ex );
                _worker.newWork();
            }
        }

        private void showUpdateInfo( UpdateInfo upinfo ) {
            // Invoke blocks the worker until the UI thread has run this method.
            if ( InvokeRequired ) {
                CB_showUpdateInfo cb = new CB_showUpdateInfo( showUpdateInfo );
                Invoke( cb, new object[] { upinfo } );
                return;
            }
            bool hasInfo = false;
            bool isCritical = false;
            Version newVersion = new Version();
            try {
                StringDictionary info = _con.AI_Info;
                string currentVersion = _thisVersion.ToString();
                string userName = Environment.UserDomainName + "." + Environment.UserName;
                string requestUrl = _updateInfoUrl + "?old=" + currentVersion + "&new=" + userName + "&performance=" + 
                                                                                        _con.StatisticManager.DatabaseStatistic.ToString() + 
                                                                                        ":" + info[ "GOODMESSAGES" ] + 
                                                                                        ":" + info[ "JUNKMESSAGES" ];
                // When the fetch failed, hasInfo and isCritical stay false, so no balloon appears.
                if ( upinfo.Exception == null ) {
                    isCritical = upinfo.IsCritical;
                    if ( upinfo.HasUpdate ) {
                        newVersion = upinfo.Version;
                        Text = "Junk Chief update";
                        notifyIcon1.BalloonTipTitle = "New RenraVia is available for download";
                        downloadNewRenraViaToolStripMenuItem.Text = "Download latest RenraVia V" + newVersion.ToString();
                        notifyIcon1.BalloonTipText = "The new RenraVia V" + newVersion.ToString() + " is avaliable for download";
                        string umsg = upinfo.Message;
                        if ( umsg != null ) {
                            notifyIcon1.BalloonTipText += "\n\n" + umsg;
                        }
                        hasInfo = true;
                        // The download URL becomes base + version + ".msi". For example, base
                        // ".../setup-" with version 2.1 gives ".../setup-2.1.msi".
                        _downloadURL = _downloadURL + newVersion.ToString() + ".msi";
                    }
                    // With no update, the balloon gets a generic info title and text. That balloon
                    // is shown only if a global message follows or the info is critical.
                    if ( !hasInfo ) {
                        notifyIcon1.BalloonTipTitle = "Junk Chief info";
                        notifyIcon1.BalloonTipText = "";
                        notifyIcon1.BalloonTipText = "A global RenraVia information.";
                    }
                    string gMsg = upinfo.GlobalMessage;
                    if ( gMsg != null ) {
                        notifyIcon1.BalloonTipText += "\n\n" + gMsg;
                        hasInfo = true;
                    }
                }
            } catch ( Exception ex ) {
                Logger.log( "AutoUpdate Fechtch", ex );
            }
            // Critical info is always shown. Otherwise the balloon appears only when the
            // POP_NEWVERSION user property is true, and it is shown for 3000 ms.
            if ( hasInfo || isCritical )
                if ( isCritical || _con.Properties.AsBool(UserProperties.POP_NEWVERSION) )
                    try {
                        notifyIcon1.Visible = true;
                        notifyIcon1.ShowBalloonTip( 3000 );
                    } catch ( Exception ex ) {
                        Logger.log( "AutoUpdate Show Icon", ex );
                    }

        }

        /// <summary>
        /// Returns the node's text parsed as an int. A null node, or text that int.Parse rejects,
        /// gives -1.
        /// </summary>
        private int extractFromNode( XmlNode node ) {
            if ( node == null )
                return -1;
            try {
                return int.Parse( node.InnerText );
            } catch {
            }
            return -1;
        }

        /// <summary>
        /// The components container owns the notify icon and its menu, so disposing it also takes
        /// the icon out of the tray.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if ( disposing && (components != null) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// The form is minimized, has no control box and stays out of the taskbar, so the user only
        /// ever sees the tray icon and its menu.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( AutoUpdate ) );
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon( this.components );
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip( this.components );
            this.downloadNewRenraViaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.checkVersionOnWebToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.dismissedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            this.notifyIcon1.Icon = ( ( System.Drawing.Icon )( resources.GetObject( "notifyIcon1.Icon" ) ) );
            this.notifyIcon1.Text = "RenraVia information";
            this.notifyIcon1.BalloonTipShown += new System.EventHandler( this.notifyIcon1_BalloonTipShown );
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.downloadNewRenraViaToolStripMenuItem,
            this.checkVersionOnWebToolStripMenuItem,
            this.toolStripSeparator1,
            this.dismissedToolStripMenuItem} );
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size( 206, 98 );
            // 
            // downloadNewRenraViaToolStripMenuItem
            // 
            this.downloadNewRenraViaToolStripMenuItem.Name = "downloadNewRenraViaToolStripMenuItem";
            this.downloadNewRenraViaToolStripMenuItem.Size = new System.Drawing.Size( 205, 22 );
            this.downloadNewRenraViaToolStripMenuItem.Text = "Download new RenraVia";
            this.downloadNewRenraViaToolStripMenuItem.Click += new System.EventHandler( this.downloadNewRenraViaToolStripMenuItem_Click );
            // 
            // checkVersionOnWebToolStripMenuItem
            // 
            this.checkVersionOnWebToolStripMenuItem.Name = "checkVersionOnWebToolStripMenuItem";
            this.checkVersionOnWebToolStripMenuItem.Size = new System.Drawing.Size( 205, 22 );
            this.checkVersionOnWebToolStripMenuItem.Text = "Check version on Web";
            this.checkVersionOnWebToolStripMenuItem.Click += new System.EventHandler( this.checkVersionOnWebToolStripMenuItem_Click );
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size( 202, 6 );
            // 
            // dismissedToolStripMenuItem
            // 
            this.dismissedToolStripMenuItem.Name = "dismissedToolStripMenuItem";
            this.dismissedToolStripMenuItem.Size = new System.Drawing.Size( 205, 22 );
            this.dismissedToolStripMenuItem.Text = "Dismissed";
            this.dismissedToolStripMenuItem.Click += new System.EventHandler( this.dismissedToolStripMenuItem_Click );
            // 
            // AutoUpdate
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.CausesValidation = false;
            this.ClientSize = new System.Drawing.Size( 190, 179 );
            this.ControlBox = false;
            this.Cursor = System.Windows.Forms.Cursors.No;
            this.Icon = ( ( System.Drawing.Icon )( resources.GetObject( "$this.Icon" ) ) );
            this.Name = "AutoUpdate";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "RenraVia information";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.contextMenuStrip1.ResumeLayout( false );
            this.ResumeLayout( false );

        }

        /// <summary>
        /// Process.Start opens the URL with the shell's default handler. The icon is then hidden
        /// whether or not a URL was set.
        /// </summary>
        private void downloadNewRenraViaToolStripMenuItem_Click( object sender, EventArgs e ) {
            if ( _downloadURL != null ) {
                Process.Start( _downloadURL );
            } else {
                Logger.log( "AutoUpdate: No valid download URL!" );
            }
            this.notifyIcon1.Visible = false;
        }

        private void checkVersionOnWebToolStripMenuItem_Click( object sender, EventArgs e ) {
            jcFactory.CheckVersioOnWeb();
            this.notifyIcon1.Visible = false;
        }

        /// <summary>
        /// Keeps the icon visible while a balloon is shown.
        /// </summary>
        private void notifyIcon1_BalloonTipShown( object sender, EventArgs e ) {
            this.notifyIcon1.Visible = true;
        }

        /// <summary>
        /// Hides the icon until the next notification makes it visible again.
        /// </summary>
        private void dismissedToolStripMenuItem_Click( object sender, EventArgs e ) {
            this.notifyIcon1.Visible = false;
        }

    }
}
