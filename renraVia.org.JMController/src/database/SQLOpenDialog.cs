/*
 * Collects an SQL Server instance and login for a caller that seeds the fields through the
 * constructor and reads them back through the properties after the dialog closes. The user and
 * password boxes are enabled only while SQL Server authentication is chosen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace renraVia.org.JMController.database
{
	/// <summary>
	/// Asks for the SQL Server instance and the login: Windows authentication or SQL Server
	/// user and password. Cancel, and closing the window, answer DialogResult.Abort.
	/// </summary>
	public class SQLOpenDialog : Form
	{
		private TextBox txServer;
		private RadioButton rbWindows;
		private RadioButton rbSQL;
		private TextBox txUser;
		private TextBox txPassword;
		private Button buOK;
		private Button buCancel;

		public SQLOpenDialog(string instance, string userName, string password, bool winNTAuthentication)
		{
			InitializeComponent();
			txServer.Text = instance;
			txUser.Text = userName;
			txPassword.Text = password;
			rbWindows.Checked = winNTAuthentication;
			rbSQL.Checked = !winNTAuthentication;
			// Called directly because, when Windows authentication is chosen, rbSQL stays
			// unchecked and raises no CheckedChanged, which would leave the user boxes enabled.
			rbSQL_CheckedChanged(null, EventArgs.Empty);
		}

		public string ServerInstance
		{
			// Trimmed, so surrounding blanks never reach the server name; user and password come
			// back exactly as typed.
			get{ return txServer.Text.Trim(); }
		}

		public bool UseSQLAuthentication
		{
			get{ return rbSQL.Checked; }
		}

		public string UserName
		{
			get{ return txUser.Text; }
		}

		public string Password
		{
			get{ return txPassword.Text; }
		}

		private void InitializeComponent()
		{
			Label lbServer = new Label();
			Label lbUser = new Label();
			Label lbPassword = new Label();
			txServer = new TextBox();
			rbWindows = new RadioButton();
			rbSQL = new RadioButton();
			txUser = new TextBox();
			txPassword = new TextBox();
			buOK = new Button();
			buCancel = new Button();
			SuspendLayout();
			lbServer.Text = "Server";
			lbServer.SetBounds(12, 15, 80, 20);
			txServer.SetBounds(100, 12, 220, 20);
			rbWindows.Text = "Windows authentication";
			rbWindows.SetBounds(12, 42, 300, 20);
			rbSQL.Text = "SQL Server authentication";
			rbSQL.SetBounds(12, 66, 300, 20);
			rbSQL.CheckedChanged += new EventHandler(rbSQL_CheckedChanged);
			lbUser.Text = "User";
			lbUser.SetBounds(30, 95, 70, 20);
			txUser.SetBounds(100, 92, 220, 20);
			lbPassword.Text = "Password";
			lbPassword.SetBounds(30, 121, 70, 20);
			txPassword.SetBounds(100, 118, 220, 20);
			txPassword.PasswordChar = '*';
			buOK.Text = "OK";
			buOK.SetBounds(164, 154, 75, 23);
			buOK.DialogResult = DialogResult.OK;
			buCancel.Text = "Cancel";
			buCancel.SetBounds(245, 154, 75, 23);
			buCancel.DialogResult = DialogResult.Abort;
			Controls.AddRange(new Control[]{ lbServer, txServer, rbWindows, rbSQL, lbUser, txUser, lbPassword, txPassword, buOK, buCancel });
			AcceptButton = buOK;
			CancelButton = buCancel;
			ClientSize = new Size(334, 189);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Open Microsoft SQL Server database";
			ResumeLayout(false);
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// Any result but OK, including the one left by closing the window, becomes Abort, so
			// callers test for OK only.
			if(DialogResult != DialogResult.OK)
				DialogResult = DialogResult.Abort;
			base.OnFormClosing(e);
		}

		private void rbSQL_CheckedChanged(object sender, EventArgs e)
		{
			// The radio buttons share one container, so checking rbWindows unchecks rbSQL and
			// raises this handler too.
			txUser.Enabled = rbSQL.Checked;
			txPassword.Enabled = rbSQL.Checked;
		}
	}
}
