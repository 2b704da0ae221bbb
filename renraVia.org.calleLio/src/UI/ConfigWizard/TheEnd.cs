/*
 * Final wizard page: it fills its summary with the training status from the console and, when the
 * wizard moves past it, writes the installed flag to the local machine properties.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using _veltavo.org.wizard;
using _veltavo.org.forms;
using renraVia.org.calleLio.settings;

namespace renraVia.org.calleLio.UI.ConfigWizard
{
	/// <summary>
	/// Last page of the start wizard: shows the training status; finishing marks RenraVia as
	/// installed so the next start skips the wizard.
	/// </summary>
	public class TheEnd : WizardPage
	{
		private jcConsole _con;
		private GSummary gStatus;

		public TheEnd(jcConsole con, Wizard wizard)
		{
			_con = con;
			InitializeComponent();
		}

		public override void populate()
		{
			gStatus.TextBlock = DBInfo.getGsummaryAIStatus(_con);
		}

		public override bool CanGoNextPage()
		{
			// The flag is written each time the page is passed, and the move is never refused.
			_con.PropertiesLocalMachine.setProperty(UserProperties.IsINSTALLED, "true");
			return true;
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.gStatus = new _veltavo.org.forms.GSummary();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.gStatus);
			// 
			// gStatus
			// 
			this.gStatus.BackColor = System.Drawing.Color.Transparent;
			this.gStatus.Location = new System.Drawing.Point(0, 0);
			this.gStatus.Name = "gStatus";
			this.gStatus.Size = new System.Drawing.Size(304, 48);
			// 
			// TheEnd
			// 
			this.Description = "RenraVia is set up. New messages are now checked as they arrive; junk is moved into your junk folder. "
				+ "Use \"Delete as Junk!\" and \"Recover from Junk\" in the mail client to correct it, and it keeps learning. Press Finish to start.";
			this.Name = "TheEnd";
			this.Title = "Finished";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
