/*
 * A wizard page where the user picks the junk and recover mail folders. Each choice is shown in
 * its own summary panel, and the wizard cannot go on until both lists have an active folder. The
 * Browse buttons call the console's folder picker and write the chosen folder into the Settings
 * object given to the constructor. They then rebuild both panels through populate. CanGoNextPage
 * reads that same Settings object.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using _veltavo.org.wizard;
using _veltavo.org.messaging;
using _veltavo.org.forms;
using renraVia.org.calleLio.settings;
using renraVia.org.calleLio.UI.ConfigWizard;

namespace renraVia.org.calleLio.UI.ConfigWizard {
	public class WorkingFolder : WizardPage {
		jcConsole _con;
		GSummary gRecover;
		GSummary gJunk;
		System.Windows.Forms.Button buJunk;
		System.Windows.Forms.Button buRecover;

		Settings _currentSetting;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public WorkingFolder(jcConsole con,Settings settings) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			_con = con;
			_currentSetting = settings;
		}

		/// <summary>
		/// Gives each panel a header line, a "-" separator, the folder's full name and Count joined
		/// by a comma, and a closing "-". For example, a junk folder "Mail/Junk" with Count 12
		/// shows "Mail/Junk,12".
		/// </summary>
		public override void populate() {
			StringCollection sc = new StringCollection();

			sc.Add("Junk Folder");
			sc.Add("-");
			if (_currentSetting.DefaultSPAM != null) {
				sc.Add(_currentSetting.DefaultSPAM.FullName+","+_currentSetting.DefaultSPAM.Count);
			} else {
				sc.Add("Not specified!");
			}
			sc.Add("-");

			gJunk.TextBlock = sc;
			gJunk.Refresh();

			sc = new StringCollection();

			sc.Add("Recover Folder");
			sc.Add("-");
			if (_currentSetting.DefaultInbox != null) {
				sc.Add(_currentSetting.DefaultInbox.FullName+","+_currentSetting.DefaultInbox.Count);
			}
			sc.Add("-");

			gRecover.TextBlock = sc;
			gRecover.Refresh();

		}

		/// <summary>
		/// The SPAM list is checked first, so when both lists are empty only the junk message
		/// appears. Returning false keeps the wizard on this page.
		/// </summary>
		public override bool CanGoNextPage() {
			if (_currentSetting[Settings.SPAM].GetActiveFolders().Count < 1) {
				System.Windows.Forms.MessageBox.Show("No Valid JUNK Folder. Please specify a JUNK folder!");
				return false;
			}
			if (_currentSetting[Settings.INBOXES].GetActiveFolders().Count < 1) {
				System.Windows.Forms.MessageBox.Show("No Valid Recover Folder. Please specify a Recover folder!");
				return false;
			}

			return true;
		}
		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkingFolder));
			this.gRecover = new _veltavo.org.forms.GSummary();
			this.gJunk = new _veltavo.org.forms.GSummary();
			this.buJunk = new System.Windows.Forms.Button();
			this.buRecover = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.buRecover);
			this.panel1.Controls.Add(this.buJunk);
			this.panel1.Controls.Add(this.gJunk);
			this.panel1.Controls.Add(this.gRecover);
			this.panel1.Location = new System.Drawing.Point(16, 222);
			// 
			// gRecover
			// 
			this.gRecover.BeginColor = System.Drawing.SystemColors.ActiveCaption;
			this.gRecover.BlockIndent = 0.1F;
			this.gRecover.EndColor = System.Drawing.SystemColors.Control;
			this.gRecover.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.gRecover.ForeColor = System.Drawing.Color.White;
			this.gRecover.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.gRecover.HasGradient = false;
			this.gRecover.Location = new System.Drawing.Point(0, 88);
			this.gRecover.Name = "gRecover";
			this.gRecover.Size = new System.Drawing.Size(304, 72);
			this.gRecover.TabIndex = 1;
			this.gRecover.Text = "gRecover";
			this.gRecover.TextBlock = ((System.Collections.Specialized.StringCollection)(resources.GetObject("gRecover.TextBlock")));
			// 
			// gJunk
			// 
			this.gJunk.BeginColor = System.Drawing.SystemColors.ActiveCaption;
			this.gJunk.BlockIndent = 0.1F;
			this.gJunk.EndColor = System.Drawing.SystemColors.Control;
			this.gJunk.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.gJunk.ForeColor = System.Drawing.Color.White;
			this.gJunk.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.gJunk.HasGradient = false;
			this.gJunk.Location = new System.Drawing.Point(0, 0);
			this.gJunk.Name = "gJunk";
			this.gJunk.Size = new System.Drawing.Size(304, 72);
			this.gJunk.TabIndex = 2;
			this.gJunk.Text = "gJunk";
			this.gJunk.TextBlock = ((System.Collections.Specialized.StringCollection)(resources.GetObject("gJunk.TextBlock")));
			// 
			// buJunk
			// 
			this.buJunk.ForeColor = System.Drawing.Color.White;
			this.buJunk.Location = new System.Drawing.Point(320, 24);
			this.buJunk.Name = "buJunk";
			this.buJunk.Size = new System.Drawing.Size(75, 23);
			this.buJunk.TabIndex = 3;
			this.buJunk.Text = "Browse";
			this.buJunk.Click += new System.EventHandler(this.buJunk_Click);
			// 
			// buRecover
			// 
			this.buRecover.ForeColor = System.Drawing.Color.White;
			this.buRecover.Location = new System.Drawing.Point(320, 112);
			this.buRecover.Name = "buRecover";
			this.buRecover.Size = new System.Drawing.Size(75, 23);
			this.buRecover.TabIndex = 4;
			this.buRecover.Text = "Browse";
			this.buRecover.Click += new System.EventHandler(this.buRecover_Click);
			// 
			// WorkingFolder
			// 
			this.Description = resources.GetString("$this.Description");
			this.Name = "WorkingFolder";
			this.Size = new System.Drawing.Size(664, 536);
			this.Title = "Working Folders";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Clears the SPAM list so the picked folder becomes its only entry, adds it to the BAD
		/// list too, and makes it the SPAM default. When PickFolder returns null, nothing in the
		/// settings changes.
		/// </summary>
		private void buJunk_Click(object sender, System.EventArgs e) {
			Folder f = _con.PickFolder();
			if (f != null) {
				_currentSetting[Settings.SPAM].clear();
				_currentSetting[Settings.SPAM].addFolder(f);

				_currentSetting[Settings.BAD].addFolder(f);
				
				_currentSetting[Settings.SPAM].Default = f;

				populate();
				this.Refresh();
			}
		}

		/// <summary>
		/// Adds the picked folder to INBOXES without clearing earlier entries and makes it that
		/// list's default.
		/// </summary>
		private void buRecover_Click(object sender, System.EventArgs e) {
			Folder f = _con.PickFolder();
			if (f != null) {
				_currentSetting[Settings.INBOXES].addFolder(f);
				_currentSetting[Settings.INBOXES].Default = f;
				
				populate();
				this.Refresh();				
			}
		}
	}
}
