/*
 * Shows and edits the folder list for one settings category, chosen by indexing the Settings
 * object with the page's type string. Add asks the console to pick a folder, appends it to that
 * category and redraws; Remove hands the category to the list control so it can remove the
 * selected entries. populate and refresh redraw the list from the held settings and set the
 * heading, while update swaps in a new Settings object and redraws only the list. CanGoNextPage
 * keeps the wizard on this page until the category has an active folder.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using _veltavo.org.wizard;
using renraVia.org.calleLio.settings;
using _veltavo.org.messaging;

namespace renraVia.org.calleLio.UI.Training
{
    public class FolderPage : WizardPage
    {
        private UIFolderList uiFolderList1;
        private Button buAdd;
        private Button buRemove;
        private renraVia.org.calleLio.settings.Settings _currentSetting;
        private jcConsole _con;
        private Label label1;
        /// <summary>
        /// Key into the Settings indexer for the category this page edits; also compared with
        /// Settings.GOOD to pick the heading text.
        /// </summary>
        private string _settingType;
        private IContainer components = null;

        public FolderPage(string settingType, jcConsole con, Settings settings)
            : base()
        {
            _con = con;
            _currentSetting = settings;
            _settingType = settingType;
            // Controls must exist before refresh, and the fields set above must be in place,
            // because refresh reads both.
            InitializeComponent();
            refresh();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.uiFolderList1 = new UIFolderList();
            this.buAdd = new Button();
            this.buRemove = new Button();
            this.label1 = new Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.buRemove);
            this.panel1.Controls.Add(this.buAdd);
            this.panel1.Controls.Add(this.uiFolderList1);
            this.panel1.Size = new Size(632, 291);
            this.panel1.Paint += new PaintEventHandler(this.panel1_Paint);
            // 
            // uiFolderList1
            // 
            this.uiFolderList1.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.uiFolderList1.BackColor = SystemColors.Control;
            this.uiFolderList1.Location = new Point(0, 48);
            this.uiFolderList1.Name = "uiFolderList1";
            this.uiFolderList1.Size = new Size(624, 136);
            this.uiFolderList1.TabIndex = 0;
            // 
            // buAdd
            // 
            this.buAdd.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buAdd.ForeColor = Color.Black;
            this.buAdd.Location = new Point(456, 257);
            this.buAdd.Name = "buAdd";
            this.buAdd.Size = new Size(75, 23);
            this.buAdd.TabIndex = 1;
            this.buAdd.Text = "Add";
            this.buAdd.Click += new EventHandler(this.buAdd_Click);
            // 
            // buRemove
            // 
            this.buRemove.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buRemove.ForeColor = Color.Black;
            this.buRemove.Location = new Point(544, 257);
            this.buRemove.Name = "buRemove";
            this.buRemove.Size = new Size(75, 23);
            this.buRemove.TabIndex = 0;
            this.buRemove.Text = "Remove";
            this.buRemove.Click += new EventHandler(this.buRemove_Click);
            // 
            // label1
            // 
            this.label1.Font = new Font("Franklin Gothic Medium", 14.25F, FontStyle.Underline, GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new Point(0, 16);
            this.label1.Name = "label1";
            this.label1.Size = new Size(168, 23);
            this.label1.TabIndex = 2;
            this.label1.Text = "label1";
            // 
            // FolderPage
            // 
            this.Description = "Summary of selected Folders :";
            this.Name = "FolderPage";
            this.Size = new Size(696, 480);
            this.Title = "Training";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void panel1_Paint(object sender, PaintEventArgs e)
        {

        }

        private void buAdd_Click(object sender, EventArgs e)
        {
            Folder f = _con.PickFolder();
            // A null pick adds nothing and leaves the list as it was.
            if (f != null)
            {
                _currentSetting[_settingType].addFolder(f);
                refresh();
            }
        }

        private void buRemove_Click(object sender, EventArgs e)
        {
            uiFolderList1.removeSelected(_currentSetting[_settingType]);
        }

        /// <summary>
        /// Later clicks and checks act on the new settings object; the heading keeps whatever
        /// refresh last set.
        /// </summary>
        public void update(renraVia.org.calleLio.settings.Settings currentSetting)
        {
            _currentSetting = currentSetting;
            uiFolderList1.updateFolderList(currentSetting[_settingType], 0);
        }

        /// <summary>
        /// Only later Add clicks are affected, since the console is read just when picking a
        /// folder.
        /// </summary>
        public void setConsole(jcConsole con)
        {
            _con = con;
        }

        public override void populate()
        {
            refresh();

        }

        public void refresh()
        {
            uiFolderList1.updateFolderList(_currentSetting[_settingType], 0);
            // Any type other than Settings.GOOD is labelled as junk.
            if (_settingType == Settings.GOOD)
            {
                label1.Text = "Good Folders:";
            }
            else
            {
                label1.Text = "Junk Folders:";
            }
        }

        public override bool CanGoNextPage()
        {
            // Only active folders count, so a list holding only inactive folders still blocks the
            // next page.
            if (_currentSetting[_settingType].GetActiveFolders().Count < 1)
            {
                // The type is lowercased in the message, so a type of "Junk" would read "No junk
                // Folders selected for training!".
                MessageBox.Show("No " + _settingType.ToLower() + " Folders selected for training!");
                return false;
            }
            else
                return true;
        }

    }
}
