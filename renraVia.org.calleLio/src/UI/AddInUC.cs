/*
 * A page with disabled buttons until setConsole supplies the console; then each button opens one
 * of its windows. The status summary is read again after setConsole, after the settings and the
 * two wizard calls return, and whenever the page becomes visible.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace renraVia.org.calleLio.UI
{
	/// <summary>
	/// The add-in's page inside the mail client: the training status and the console's windows.
	/// The session gets it before the console exists; setConsole links it once the console is built.
	/// </summary>
	public class AddInUC : System.Windows.Forms.UserControl
	{
		private jcConsole _con;
		private System.Windows.Forms.Label lbTitle;
		private _veltavo.org.forms.GSummary gStatus;
		private System.Windows.Forms.Button buSettings;
		private System.Windows.Forms.Button buWizard;
		private System.Windows.Forms.Button buTraining;
		private System.Windows.Forms.Button buExplorer;
		private System.Windows.Forms.Button buStatistics;
		private System.Windows.Forms.Button buDatabase;

		public AddInUC()
		{
			InitializeComponent();
			setButtons(false);
		}

		public void setConsole(jcConsole con)
		{
			_con = con;
			setButtons(true);
			refreshStatus();
		}

		private void setButtons(bool enabled)
		{
			// Only direct children are visited; every button here is one.
			foreach (Control c in Controls)
			{
				if (c is Button)
					c.Enabled = enabled;
			}
		}

		private void refreshStatus()
		{
			try
			{
				// On failure the error is logged and the previous status text stays.
				gStatus.TextBlock = DBInfo.getGsummaryData(_con, false);
			}
			catch (Exception ex)
			{
				_veltavo.org.util.Logger.log("AddInUC", ex);
			}
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// The page can become visible before setConsole, when there is no console to read
			// from.
			if (Visible && _con != null)
				refreshStatus();
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.lbTitle = new System.Windows.Forms.Label();
			this.gStatus = new _veltavo.org.forms.GSummary();
			this.buSettings = new System.Windows.Forms.Button();
			this.buWizard = new System.Windows.Forms.Button();
			this.buTraining = new System.Windows.Forms.Button();
			this.buExplorer = new System.Windows.Forms.Button();
			this.buStatistics = new System.Windows.Forms.Button();
			this.buDatabase = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lbTitle
			// 
			this.lbTitle.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.lbTitle.Location = new System.Drawing.Point(8, 8);
			this.lbTitle.Name = "lbTitle";
			this.lbTitle.Size = new System.Drawing.Size(300, 24);
			this.lbTitle.Text = "RenraVia Junk Filter";
			// 
			// gStatus
			// 
			this.gStatus.Location = new System.Drawing.Point(8, 40);
			this.gStatus.Name = "gStatus";
			this.gStatus.Size = new System.Drawing.Size(280, 72);
			// 
			// buSettings
			// 
			this.buSettings.Location = new System.Drawing.Point(300, 40);
			this.buSettings.Name = "buSettings";
			this.buSettings.Size = new System.Drawing.Size(130, 23);
			this.buSettings.Text = "Configuration ...";
			this.buSettings.Click += new System.EventHandler(this.buSettings_Click);
			// 
			// buWizard
			// 
			this.buWizard.Location = new System.Drawing.Point(300, 70);
			this.buWizard.Name = "buWizard";
			this.buWizard.Size = new System.Drawing.Size(130, 23);
			this.buWizard.Text = "Startup Wizard ...";
			this.buWizard.Click += new System.EventHandler(this.buWizard_Click);
			// 
			// buTraining
			// 
			this.buTraining.Location = new System.Drawing.Point(300, 100);
			this.buTraining.Name = "buTraining";
			this.buTraining.Size = new System.Drawing.Size(130, 23);
			this.buTraining.Text = "Trainings Wizard ...";
			this.buTraining.Click += new System.EventHandler(this.buTraining_Click);
			// 
			// buExplorer
			// 
			this.buExplorer.Location = new System.Drawing.Point(300, 130);
			this.buExplorer.Name = "buExplorer";
			this.buExplorer.Size = new System.Drawing.Size(130, 23);
			this.buExplorer.Text = "New Mail Explorer ...";
			this.buExplorer.Click += new System.EventHandler(this.buExplorer_Click);
			// 
			// buStatistics
			// 
			this.buStatistics.Location = new System.Drawing.Point(300, 160);
			this.buStatistics.Name = "buStatistics";
			this.buStatistics.Size = new System.Drawing.Size(130, 23);
			this.buStatistics.Text = "Statistics ...";
			this.buStatistics.Click += new System.EventHandler(this.buStatistics_Click);
			// 
			// buDatabase
			// 
			this.buDatabase.Location = new System.Drawing.Point(300, 190);
			this.buDatabase.Name = "buDatabase";
			this.buDatabase.Size = new System.Drawing.Size(130, 23);
			this.buDatabase.Text = "Database Info ...";
			this.buDatabase.Click += new System.EventHandler(this.buDatabase_Click);
			// 
			// AddInUC
			// 
			this.Controls.Add(this.lbTitle);
			this.Controls.Add(this.gStatus);
			this.Controls.Add(this.buSettings);
			this.Controls.Add(this.buWizard);
			this.Controls.Add(this.buTraining);
			this.Controls.Add(this.buExplorer);
			this.Controls.Add(this.buStatistics);
			this.Controls.Add(this.buDatabase);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.Name = "AddInUC";
			this.Size = new System.Drawing.Size(440, 224);
			this.ResumeLayout(false);
		}
		#endregion

		private void buSettings_Click(object sender, EventArgs e)
		{
			_con.showSettings();
			refreshStatus();
		}

		private void buWizard_Click(object sender, EventArgs e)
		{
			_con.showCongigWizard();
			refreshStatus();
		}

		private void buTraining_Click(object sender, EventArgs e)
		{
			_con.showLeranWizard();
			refreshStatus();
		}

		private void buExplorer_Click(object sender, EventArgs e)
		{
			// Explorer, statistics and database info leave the status as it is.
			_con.showInboxExplorer();
		}

		private void buStatistics_Click(object sender, EventArgs e)
		{
			_con.ShowStatistics();
		}

		private void buDatabase_Click(object sender, EventArgs e)
		{
			_con.showDatabaseInfo();
		}
	}
}
