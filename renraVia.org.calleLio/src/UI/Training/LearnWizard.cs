/*
 * Builds a four-page training wizard: a start page, one folder page each for good and junk message
 * folders, and a summary page. All the folder and summary pages share one cloned copy of the
 * console's folder settings, and the console receives that copy only when the wizard finishes.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using _veltavo.org.wizard;
using _veltavo.org.messaging;
using renraVia.org.calleLio.settings;

namespace renraVia.org.calleLio.UI.Training
{
	public class LearnWizard : Wizard
	{
		private jcConsole _con;

		private Settings		_currentSettings;

		private System.ComponentModel.IContainer components = null;
		public LearnWizard (jcConsole con) 
		{
			_con = con;
			this.OnFinish += new FinishWizard (LearnWizard_OnFinish);
			InitializeComponent();
			_pages.Add (new StartPage ());

			// The clone is made before the pages are built because each page is handed this same
			// object, and the console's own settings are replaced only in LearnWizard_OnFinish.
			_currentSettings = (Settings) _con.FolderSettings.Clone ();
			
			FolderPage goodPage = new FolderPage (Settings.GOOD, _con, _currentSettings);
			goodPage.Description = "Please select now the folder(s) containing good messages for training:";
			_pages.Add ( goodPage);
			FolderPage  badPage  = new FolderPage (Settings.BAD, _con, _currentSettings);
			badPage.Description  = "Please select now the folder(s) containing junk messages for training:";
			_pages.Add (badPage);

			_pages.Add (new SummaryPage (_con, _currentSettings));
			// Called only after every page has been added to _pages.
			activate ();
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. Der Inhalt der
		/// Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(706, 494);
			this.Name = "LearnWizard";

		}
		#endregion

		/// <summary>
		/// Hands the edited settings clone back to the console, then closes the form.
		/// </summary>
		private void LearnWizard_OnFinish()
		{
			_con.setNewSetting (_currentSettings);
			this.Close ();
		}
	}
}
