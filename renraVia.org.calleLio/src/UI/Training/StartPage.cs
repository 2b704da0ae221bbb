using System;
using System.Windows.Forms;
using _veltavo.org.wizard;

namespace renraVia.org.calleLio.UI.Training
{
	/// <summary>
	/// First page of the training: says what the training does and what the next pages ask for.
	/// </summary>
	public class StartPage : WizardPage
	{
		public StartPage()
		{
			InitializeComponent();
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// StartPage
			// 
			this.Description = "RenraVia learns what junk is from your own messages. On the next pages choose the folder(s) "
				+ "holding your good messages and the folder(s) holding junk. The more messages these folders hold "
				+ "(at least 5 good and 2 junk), the better RenraVia tells them apart.";
			this.Name = "StartPage";
			this.Title = "Training";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
