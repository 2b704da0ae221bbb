/*
 * Welcome page of the configuration wizard: a WizardPage whose constructor runs
 * InitializeComponent to set the page title, its descriptive text and the position and size of
 * panel1.
 */
using System.Windows.Forms;
using _veltavo.org.util;
using _veltavo.org.wizard;

namespace renraVia.org.calleLio.UI.ConfigWizard
{
	/// <summary>
	/// Summary description for IntoPage.
	/// </summary>
	public class IntoPage : WizardPage
	{
		private System.ComponentModel.IContainer components = null;

		public IntoPage()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on an explicit dispose, but the base class is
			// always given its turn.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.panel1.Location = new System.Drawing.Point(16, 243);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(640, 176);
			this.Description = "RenraVia is an intelligent Junk and Spam filter. It automatically adapts to your eMail Messages profile. No complicated rule creation is required. One click and the message is trained as SPAM!";
			this.Name = "IntoPage";
			this.Title = "Welcome";
		}
		#endregion
	}
}
