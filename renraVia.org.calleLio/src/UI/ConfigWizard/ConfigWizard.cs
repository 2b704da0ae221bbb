/*
 * Builds a configuration wizard whose page list depends on constructor arguments. Every page that
 * takes settings gets `_currentSettings`, a clone of the console's folder settings, so the pages
 * edit a copy. The constructor subscribes the finish handler, takes the clone, runs the designer
 * setup and then `initPages`, which fills `_pages` and calls `activate`. On finish the edited copy
 * goes back through `setNewSetting`, and the form closes.
 */
using System.Windows.Forms;
using _veltavo.org.wizard;


namespace renraVia.org.calleLio.UI.ConfigWizard
{
  public class ConfigWizard : Wizard
    {
        private jcConsole _con;
        private renraVia.org.calleLio.settings.Settings _currentSettings;

        private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Default wizard: intro page, working-folder and training sections, and the closing page.
    /// </summary>
    public ConfigWizard(jcConsole con)
        {
            _con = con;                        
            OnFinish +=new FinishWizard(ConfigWizard_OnFinish);
                                    
            // The pages edit this copy, and the console only receives it in
            // `ConfigWizard_OnFinish`. The cast assumes `Clone` returns a `Settings`.
            _currentSettings = (renraVia.org.calleLio.settings.Settings)_con.FolderSettings.Clone();

            InitializeComponent();

            initPages(null, null, true, true);            
            BringToFront();
        }

        /// <summary>
        /// A non-null `title` swaps the intro page for a plain page showing `title` and `text`, and
        /// also drops the closing page. The two flags choose which sections appear.
        /// </summary>
        public ConfigWizard(jcConsole con, string title, string text, bool workFolder, bool training)
        {
            _con = con;                        
            OnFinish +=new FinishWizard(ConfigWizard_OnFinish);
            
            _currentSettings = (renraVia.org.calleLio.settings.Settings)_con.FolderSettings.Clone();
            InitializeComponent();

            initPages(title, text, workFolder, training);            
            BringToFront();
        }
                
        /// <summary>
        /// Example trace: `title` null, `workFolder` false, `training` true gives IntoPage,
        /// StartPage, ChooseDB, the good FolderPage, the bad FolderPage, SummaryPage, TheEnd.
        /// </summary>
        private void initPages(string title, string text, bool workFolder, bool training)
        {
            // Clearing first means a repeated call rebuilds the list instead of adding to it.
            _pages.Clear();

            if (title == null)
            {
                _pages.Add(new IntoPage());
            }
            else
            {
              WizardPage wp = new WizardPage();
              wp.Description = text;
              wp.Title = title;
              _pages.Add(wp);
            }
            
            if (workFolder)
            {
                _pages.Add(new WorkingFolder(_con, _currentSettings));
                _pages.Add(new ChooseDB(_con, this));
            }
            if (training)
            {
                _pages.Add(new Training.StartPage());
                // ChooseDB is added once either way: after WorkingFolder when that section is
                // present, otherwise here after the training start page.
                if(!workFolder)_pages.Add(new ChooseDB(_con, this));

                Training.FolderPage goodPage = new Training.FolderPage(renraVia.org.calleLio.settings.Settings.GOOD, _con, _currentSettings);
                goodPage.Description = "Please select now the folder(s) containing good messages for training:";
                _pages.Add(goodPage);

                Training.FolderPage badPage = new Training.FolderPage(renraVia.org.calleLio.settings.Settings.BAD, _con, _currentSettings);
                badPage.Description = "Please select now the folder(s) containing junk messages for training:";
                _pages.Add(badPage);
                
                _pages.Add(new Training.SummaryPage(_con, _currentSettings, true));
            }

            // The closing page only follows the default intro, so a wizard with a custom title
            // ends on the last page of its final section.
            if (title == null)
            {
                _pages.Add(new TheEnd(_con, this));
            }
            // Runs only after the page list is complete.
            activate();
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
    /// Erforderliche Methode für die Designerunterstützung.
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
      // 
      // ConfigWizard
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(706, 494);
      this.Name = "ConfigWizard";

    }
        #endregion

    /// <summary>
    /// Commits the edited clone to the console before closing the form.
    /// </summary>
    private void ConfigWizard_OnFinish()
        {
            _con.setNewSetting(_currentSettings);            
            this.Close();
        }
    }
}
