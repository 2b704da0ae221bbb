/*
 * The page lists the active good and junk folders of the settings it was given, with a per-group
 * message total, and holds the training options. populate fills the folder summary and then
 * restacks the check boxes under it, because the summary's height grows with the number of
 * folders. CanGoNextPage stores the sync and backup options whether or not training runs, and it
 * never stops the wizard from moving on.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using _veltavo.org.wizard;
using _veltavo.org.forms;
using _veltavo.org.messaging;
using renraVia.org.calleLio.settings;

namespace renraVia.org.calleLio.UI.Training
{
	/// <summary>
	/// Shows the chosen good and junk folders with their message counts and the training options.
	/// Leaving the page by Next or Finish applies the folders and starts the training.
	/// </summary>
	public class SummaryPage : WizardPage
	{
		private jcConsole _con;
		/// <summary>
		/// Held by reference, not cloned; populate reads it each time, so it shows the folders as
		/// they are when the page opens.
		/// </summary>
		private Settings _currentSetting;
		private GSummary gFolders;
		private System.Windows.Forms.CheckBox chTrain;
		private System.Windows.Forms.CheckBox chScratch;
		private System.Windows.Forms.CheckBox chSync;
		private System.Windows.Forms.CheckBox chBackup;

		public SummaryPage(jcConsole con, Settings settings) : this(con, settings, false)
		{
		}

		/// <param name="fromScratch">whether the training starts by deleting what was learned before</param>
		public SummaryPage(jcConsole con, Settings settings, bool fromScratch)
		{
			_con = con;
			_currentSetting = settings;
			InitializeComponent();
			chScratch.Checked = fromScratch;
			chSync.Checked = _con.Properties.AsBool(UserProperties.TRAINOPT_SYNCOUTLOOK);
			chBackup.Checked = _con.Properties.AsBool(UserProperties.TRAINOPT_MAKEBACKUP);
		}

		public override void populate()
		{
			StringCollection sc = new StringCollection();
			addFolders(sc, "Good Folders", _currentSetting[Settings.GOOD]);
			sc.Add("");
			addFolders(sc, "Junk Folders", _currentSetting[Settings.BAD]);
			gFolders.TextBlock = sc;
			// Next, or Finish where this is the wizard's last page, leaves the page and trains.
			chTrain.Text = "Start the training when I press " + ((Control)FindForm().AcceptButton).Text.TrimEnd(' ', '>');
			// Restacked below the summary, whose height depends on how many folder lines it holds.
			chTrain.Top = gFolders.Bottom + 12;
			chScratch.Top = chTrain.Bottom + 2;
			chSync.Top = chScratch.Bottom + 2;
			chBackup.Top = chSync.Bottom + 2;
		}

		/// <summary>
		/// Example: Inbox with 40 and Archive with 12 give Title, -, Inbox,40, Archive,12, -,
		/// Messages,52.
		/// </summary>
		private void addFolders(StringCollection sc, string title, FolderList list)
		{
			sc.Add(title);
			sc.Add("-");
			int total = 0;
			// Only active folders are listed and counted.
			foreach (Folder f in list.GetActiveFolders())
			{
				sc.Add(f.FullName + "," + f.Count);
				total += f.Count;
			}
			sc.Add("-");
			sc.Add("Messages," + total);
		}

		public override bool CanGoNextPage()
		{
			_con.Properties.setProperty(UserProperties.TRAINOPT_SYNCOUTLOOK, chSync.Checked ? "true" : "false");
			_con.Properties.setProperty(UserProperties.TRAINOPT_MAKEBACKUP, chBackup.Checked ? "true" : "false");
			if (chTrain.Checked)
			{
				// The training reads the console's folders, so the chosen ones are applied first.
				_con.setNewSetting(_currentSetting);
				_con.learnAI(chScratch.Checked, true);
				// Cleared so that going back and leaving again does not start a second training.
				chTrain.Checked = false;
			}
			return true;
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.gFolders = new _veltavo.org.forms.GSummary();
			this.chTrain = new System.Windows.Forms.CheckBox();
			this.chScratch = new System.Windows.Forms.CheckBox();
			this.chSync = new System.Windows.Forms.CheckBox();
			this.chBackup = new System.Windows.Forms.CheckBox();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.AutoScroll = true;
			this.panel1.Controls.Add(this.gFolders);
			this.panel1.Controls.Add(this.chTrain);
			this.panel1.Controls.Add(this.chScratch);
			this.panel1.Controls.Add(this.chSync);
			this.panel1.Controls.Add(this.chBackup);
			this.panel1.Location = new System.Drawing.Point(16, 100);
			this.panel1.Size = new System.Drawing.Size(640, 330);
			// 
			// gFolders
			// 
			this.gFolders.BackColor = System.Drawing.Color.Transparent;
			this.gFolders.Location = new System.Drawing.Point(0, 0);
			this.gFolders.Name = "gFolders";
			this.gFolders.Size = new System.Drawing.Size(420, 72);
			// 
			// chTrain
			// 
			this.chTrain.BackColor = System.Drawing.Color.Transparent;
			this.chTrain.Checked = true;
			this.chTrain.Location = new System.Drawing.Point(0, 84);
			this.chTrain.Name = "chTrain";
			this.chTrain.Size = new System.Drawing.Size(420, 20);
			this.chTrain.TabIndex = 0;
			// 
			// chScratch
			// 
			this.chScratch.BackColor = System.Drawing.Color.Transparent;
			this.chScratch.Location = new System.Drawing.Point(0, 106);
			this.chScratch.Name = "chScratch";
			this.chScratch.Size = new System.Drawing.Size(420, 20);
			this.chScratch.TabIndex = 1;
			this.chScratch.Text = "Forget what was learned before (train from scratch)";
			// 
			// chSync
			// 
			this.chSync.BackColor = System.Drawing.Color.Transparent;
			this.chSync.Location = new System.Drawing.Point(0, 128);
			this.chSync.Name = "chSync";
			this.chSync.Size = new System.Drawing.Size(420, 20);
			this.chSync.TabIndex = 2;
			this.chSync.Text = "Add my mail client's contacts to the contact list afterwards";
			// 
			// chBackup
			// 
			this.chBackup.BackColor = System.Drawing.Color.Transparent;
			this.chBackup.Location = new System.Drawing.Point(0, 150);
			this.chBackup.Name = "chBackup";
			this.chBackup.Size = new System.Drawing.Size(420, 20);
			this.chBackup.TabIndex = 3;
			this.chBackup.Text = "Back up the database afterwards";
			// 
			// SummaryPage
			// 
			this.Description = "These folders will be learned. Go back to change them.";
			this.Name = "SummaryPage";
			this.Title = "Training Summary";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
