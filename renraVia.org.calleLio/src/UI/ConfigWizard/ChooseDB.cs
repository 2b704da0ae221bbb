/*
 * Wizard page that shows a summary of the open token database and lets the user replace it or
 * create an empty one. After either console call it rebuilds the summary, so the page shows
 * whichever database the console now holds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using _veltavo.org.wizard;
using _veltavo.org.forms;

namespace renraVia.org.calleLio.UI.ConfigWizard
{
	/// <summary>
	/// Wizard page showing the open token database, with a way to change it or start a new one.
	/// </summary>
	public class ChooseDB : WizardPage
	{
		private jcConsole _con;
		private Wizard _wizard;
		private GSummary gDatabase;
		private System.Windows.Forms.Button buChange;
		private System.Windows.Forms.Button buNew;

		public ChooseDB(jcConsole con, Wizard wizard)
		{
			_con = con;
			_wizard = wizard;
			InitializeComponent();
		}

		public override void populate()
		{
			// A failure while reading the summary is logged and swallowed, so the page still opens
			// with whatever text the summary already held.
			try
			{
				gDatabase.TextBlock = DBInfo.getGsummaryData(_con, false);
			}
			catch (Exception ex)
			{
				_veltavo.org.util.Logger.log("ChooseDB", ex);
			}
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.gDatabase = new _veltavo.org.forms.GSummary();
			this.buChange = new System.Windows.Forms.Button();
			this.buNew = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.gDatabase);
			this.panel1.Controls.Add(this.buChange);
			this.panel1.Controls.Add(this.buNew);
			// 
			// gDatabase
			// 
			this.gDatabase.BackColor = System.Drawing.Color.Transparent;
			this.gDatabase.Location = new System.Drawing.Point(0, 0);
			this.gDatabase.Name = "gDatabase";
			this.gDatabase.Size = new System.Drawing.Size(304, 72);
			// 
			// buChange
			// 
			this.buChange.BackColor = System.Drawing.SystemColors.Control;
			this.buChange.ForeColor = System.Drawing.Color.Black;
			this.buChange.Location = new System.Drawing.Point(320, 8);
			this.buChange.Name = "buChange";
			this.buChange.Size = new System.Drawing.Size(110, 23);
			this.buChange.TabIndex = 0;
			this.buChange.Text = "Change ...";
			this.buChange.Click += new System.EventHandler(this.buChange_Click);
			// 
			// buNew
			// 
			this.buNew.BackColor = System.Drawing.SystemColors.Control;
			this.buNew.ForeColor = System.Drawing.Color.Black;
			this.buNew.Location = new System.Drawing.Point(320, 40);
			this.buNew.Name = "buNew";
			this.buNew.Size = new System.Drawing.Size(110, 23);
			this.buNew.TabIndex = 1;
			this.buNew.Text = "New database";
			this.buNew.Click += new System.EventHandler(this.buNew_Click);
			// 
			// ChooseDB
			// 
			this.Description = "RenraVia keeps what it learns in a token database. The file database on this computer suits most users; "
				+ "choose Change to use a Microsoft SQL Server database instead, or New database to start again with an empty one.";
			this.Name = "ChooseDB";
			this.Title = "Database";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void buChange_Click(object sender, EventArgs e)
		{
			_con.changeDatabaseDialog();
			populate();
			// The database dialogs leave the wizard behind; it comes back to the front here.
			_wizard.Activate();
		}

		private void buNew_Click(object sender, EventArgs e)
		{
			_con.createNewDatabase();
			populate();
			_wizard.Activate();
		}
	}
}
