/*
 * Modal dialog with two radio buttons. Selection maps them to a database type name: SQL Server
 * when rbSQL is checked, and the file database otherwise.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using renraVia.org.JMController.database;
using renraVia.org.JMController.database.renravia;

namespace renraVia.org.calleLio.UI
{
	/// <summary>
	/// Asks which kind of token database to use. Selection is the database type the console opens;
	/// the SQL Server connection itself is asked for by the database's own dialog.
	/// </summary>
	public class OpenDatabaseUI : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.RadioButton rbFile;
		private System.Windows.Forms.RadioButton rbSQL;
		private System.Windows.Forms.Button buOK;
		private System.Windows.Forms.Button buCancel;

		public OpenDatabaseUI()
		{
			InitializeComponent();
		}

		public string Selection
		{
			// The file database is the default because rbFile starts checked. The value is
			// returned whichever button closed the dialog, so callers check the dialog result
			// first.
			get { return rbSQL.Checked ? SQLDatabase.TYPENAME : RenraViaDB.TYPENAME; }
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.rbFile = new System.Windows.Forms.RadioButton();
			this.rbSQL = new System.Windows.Forms.RadioButton();
			this.buOK = new System.Windows.Forms.Button();
			this.buCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(12, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(320, 32);
			this.label1.Text = "Choose where RenraVia keeps its training data:";
			// 
			// rbFile
			// 
			this.rbFile.Checked = true;
			this.rbFile.Location = new System.Drawing.Point(24, 48);
			this.rbFile.Name = "rbFile";
			this.rbFile.Size = new System.Drawing.Size(300, 20);
			this.rbFile.TabIndex = 0;
			this.rbFile.Text = "RenraVia file database (on this computer)";
			// 
			// rbSQL
			// 
			this.rbSQL.Location = new System.Drawing.Point(24, 72);
			this.rbSQL.Name = "rbSQL";
			this.rbSQL.Size = new System.Drawing.Size(300, 20);
			this.rbSQL.TabIndex = 1;
			this.rbSQL.Text = "Microsoft SQL Server";
			// 
			// buOK
			// 
			this.buOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buOK.Location = new System.Drawing.Point(168, 108);
			this.buOK.Name = "buOK";
			this.buOK.Size = new System.Drawing.Size(75, 23);
			this.buOK.TabIndex = 2;
			this.buOK.Text = "OK";
			// 
			// buCancel
			// 
			this.buCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buCancel.Location = new System.Drawing.Point(252, 108);
			this.buCancel.Name = "buCancel";
			this.buCancel.Size = new System.Drawing.Size(75, 23);
			this.buCancel.TabIndex = 3;
			this.buCancel.Text = "Cancel";
			// 
			// OpenDatabaseUI
			// 
			this.AcceptButton = this.buOK;
			this.CancelButton = this.buCancel;
			this.ClientSize = new System.Drawing.Size(340, 144);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.rbFile);
			this.Controls.Add(this.rbSQL);
			this.Controls.Add(this.buOK);
			this.Controls.Add(this.buCancel);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OpenDatabaseUI";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Change Database";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
