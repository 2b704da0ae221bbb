/*
 * Edits to folders and lists are made on the cloned settings and lists, and the caller reads them
 * back through the getters. setFacade must run after construction and before the window shows. It
 * supplies the console that addFolder, the database buttons, Train now and OK all dereference.
 * Alert check boxes and the delivery page write to the console only in buOK_Click, and Cancel
 * closes without writing them. The database buttons and Train now act on the console at once, and
 * Train now also applies the edited folders to it, whichever button later closes the window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using _veltavo.org.messaging;
using renraVia.org.JMController.blockList;
using renraVia.org.calleLio.settings;

namespace renraVia.org.calleLio.UI
{
	/// <summary>
	/// The configuration window: junk and recover folders, training folders, the contact and the
	/// block list, alerts, and the database and training actions of the console. Folder changes
	/// and list changes are made on copies that getSettings, getWhiteList and getBlackList hand
	/// back when the user presses OK.
	/// </summary>
	public class SettingForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Null until setFacade runs, so any console button pressed before that throws.
		/// </summary>
		private jcConsole _con;
		private Settings _settings;
		private contactList _white;
		private contactList _black;
		/// <summary>
		/// The caller's own list, not cloned, so buTrain_Click can see which addresses the training
		/// added to it.
		/// </summary>
		private contactList _consoleWhite;

		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tpDelivery;
		private System.Windows.Forms.TabPage tpTraining;
		private System.Windows.Forms.TabPage tpContacts;
		private System.Windows.Forms.TabPage tpBlocked;
		private System.Windows.Forms.TabPage tpAlerts;
		private System.Windows.Forms.TabPage tpDatabase;
		private DeliveryUI deliveryUI1;
		private ContactListUI clContacts;
		private ContactListUI clBlocked;
		private System.Windows.Forms.Label lbGood;
		private UIFolderList flGood;
		private System.Windows.Forms.Button buAddGood;
		private System.Windows.Forms.Button buRemoveGood;
		private System.Windows.Forms.Label lbJunk;
		private UIFolderList flJunk;
		private System.Windows.Forms.Button buAddJunk;
		private System.Windows.Forms.Button buRemoveJunk;
		private System.Windows.Forms.CheckBox chNewMail;
		private System.Windows.Forms.CheckBox chGood;
		private System.Windows.Forms.CheckBox chUncertain;
		private System.Windows.Forms.CheckBox chJunk;
		private System.Windows.Forms.CheckBox chNewVersion;
		private _veltavo.org.forms.GSummary gDatabase;
		private System.Windows.Forms.Button buChangeDB;
		private System.Windows.Forms.Button buNewDB;
		private System.Windows.Forms.Button buBackup;
		private System.Windows.Forms.Button buTrain;
		private System.Windows.Forms.Button buProof;
		private System.Windows.Forms.Button buFeatures;
		private System.Windows.Forms.Button buOK;
		private System.Windows.Forms.Button buCancel;

		public SettingForm(Settings current, contactList white, contactList black)
		{
			InitializeComponent();
			_settings = (Settings)current.Clone();
			_consoleWhite = white;
			_white = (contactList)white.Clone();
			_black = (contactList)black.Clone();
			clContacts.update(_white);
			clBlocked.update(_black);
			// Only the settings are needed here; the database summary waits for setFacade because
			// it needs the console.
			refreshFolders();
		}

		/// <summary>
		/// Must be called before the window shows: the delivery page and the alerts read the
		/// console's properties.
		/// </summary>
		public void setFacade(jcConsole con)
		{
			// Set first: refreshDatabase below passes _con to DBInfo.
			_con = con;
			deliveryUI1.setConsole(con);
			deliveryUI1.update(_settings);
			// Loaded from the console's properties; buOK_Click writes them back through setBool.
			chNewMail.Checked = con.Properties.AsBool(UserProperties.POP_NEWMAIL);
			chGood.Checked = con.Properties.AsBool(UserProperties.POPUP_GOOD);
			chUncertain.Checked = con.Properties.AsBool(UserProperties.POPUP_UNCERTAIN);
			chJunk.Checked = con.Properties.AsBool(UserProperties.POPUP_JUNK);
			chNewVersion.Checked = con.Properties.AsBool(UserProperties.POP_NEWVERSION);
			refreshDatabase();
		}

		public Settings getSettings()
		{
			return _settings;
		}

		public contactList getWhiteList()
		{
			return _white;
		}

		public contactList getBlackList()
		{
			return _black;
		}

		private void refreshFolders()
		{
			// Row 0 is selected on each redraw; on an empty list updateFolderList's range check
			// selects nothing.
			flGood.updateFolderList(_settings[Settings.GOOD], 0);
			flJunk.updateFolderList(_settings[Settings.BAD], 0);
		}

		private void refreshDatabase()
		{
			try
			{
				// On failure the summary keeps its previous text and the error is only logged, so
				// the window still opens.
				gDatabase.TextBlock = DBInfo.getGsummaryData(_con, true);
			}
			catch (Exception ex)
			{
				_veltavo.org.util.Logger.log("SettingForm", ex);
			}
		}

		private void addFolder(string list)
		{
			Folder f = _con.PickFolder();
			// A null pick leaves both the list and the view untouched.
			if (f != null)
			{
				// list is Settings.GOOD or Settings.BAD, so the folder joins the clone's good or
				// junk list.
				_settings[list].addFolder(f);
				refreshFolders();
			}
		}

		private void setBool(string name, bool value)
		{
			// Stored as the text "true" or "false".
			_con.Properties.setProperty(name, value ? "true" : "false");
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tpDelivery = new System.Windows.Forms.TabPage();
			this.tpTraining = new System.Windows.Forms.TabPage();
			this.tpContacts = new System.Windows.Forms.TabPage();
			this.tpBlocked = new System.Windows.Forms.TabPage();
			this.tpAlerts = new System.Windows.Forms.TabPage();
			this.tpDatabase = new System.Windows.Forms.TabPage();
			this.deliveryUI1 = new DeliveryUI();
			this.clContacts = new ContactListUI();
			this.clBlocked = new ContactListUI();
			this.lbGood = new System.Windows.Forms.Label();
			this.flGood = new UIFolderList();
			this.buAddGood = new System.Windows.Forms.Button();
			this.buRemoveGood = new System.Windows.Forms.Button();
			this.lbJunk = new System.Windows.Forms.Label();
			this.flJunk = new UIFolderList();
			this.buAddJunk = new System.Windows.Forms.Button();
			this.buRemoveJunk = new System.Windows.Forms.Button();
			this.chNewMail = new System.Windows.Forms.CheckBox();
			this.chGood = new System.Windows.Forms.CheckBox();
			this.chUncertain = new System.Windows.Forms.CheckBox();
			this.chJunk = new System.Windows.Forms.CheckBox();
			this.chNewVersion = new System.Windows.Forms.CheckBox();
			this.gDatabase = new _veltavo.org.forms.GSummary();
			this.buChangeDB = new System.Windows.Forms.Button();
			this.buNewDB = new System.Windows.Forms.Button();
			this.buBackup = new System.Windows.Forms.Button();
			this.buTrain = new System.Windows.Forms.Button();
			this.buProof = new System.Windows.Forms.Button();
			this.buFeatures = new System.Windows.Forms.Button();
			this.buOK = new System.Windows.Forms.Button();
			this.buCancel = new System.Windows.Forms.Button();
			this.tabControl1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tpDelivery);
			this.tabControl1.Controls.Add(this.tpTraining);
			this.tabControl1.Controls.Add(this.tpContacts);
			this.tabControl1.Controls.Add(this.tpBlocked);
			this.tabControl1.Controls.Add(this.tpAlerts);
			this.tabControl1.Controls.Add(this.tpDatabase);
			this.tabControl1.Location = new System.Drawing.Point(8, 8);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(528, 372);
			// 
			// tpDelivery
			// 
			this.tpDelivery.Controls.Add(this.deliveryUI1);
			this.tpDelivery.Text = "Delivery";
			// 
			// deliveryUI1
			// 
			this.deliveryUI1.Location = new System.Drawing.Point(8, 8);
			this.deliveryUI1.Name = "deliveryUI1";
			this.deliveryUI1.Size = new System.Drawing.Size(504, 280);
			// 
			// tpTraining
			// 
			this.tpTraining.Controls.Add(this.lbGood);
			this.tpTraining.Controls.Add(this.flGood);
			this.tpTraining.Controls.Add(this.buAddGood);
			this.tpTraining.Controls.Add(this.buRemoveGood);
			this.tpTraining.Controls.Add(this.lbJunk);
			this.tpTraining.Controls.Add(this.flJunk);
			this.tpTraining.Controls.Add(this.buAddJunk);
			this.tpTraining.Controls.Add(this.buRemoveJunk);
			this.tpTraining.Text = "Training";
			// 
			// lbGood
			// 
			this.lbGood.Location = new System.Drawing.Point(8, 8);
			this.lbGood.Name = "lbGood";
			this.lbGood.Size = new System.Drawing.Size(400, 16);
			this.lbGood.Text = "Folders with good messages:";
			// 
			// flGood
			// 
			this.flGood.Location = new System.Drawing.Point(8, 26);
			this.flGood.Name = "flGood";
			this.flGood.Size = new System.Drawing.Size(420, 130);
			// 
			// buAddGood
			// 
			this.buAddGood.Location = new System.Drawing.Point(436, 26);
			this.buAddGood.Name = "buAddGood";
			this.buAddGood.Size = new System.Drawing.Size(75, 23);
			this.buAddGood.Text = "Add";
			this.buAddGood.Click += new System.EventHandler(this.buAddGood_Click);
			// 
			// buRemoveGood
			// 
			this.buRemoveGood.Location = new System.Drawing.Point(436, 56);
			this.buRemoveGood.Name = "buRemoveGood";
			this.buRemoveGood.Size = new System.Drawing.Size(75, 23);
			this.buRemoveGood.Text = "Remove";
			this.buRemoveGood.Click += new System.EventHandler(this.buRemoveGood_Click);
			// 
			// lbJunk
			// 
			this.lbJunk.Location = new System.Drawing.Point(8, 166);
			this.lbJunk.Name = "lbJunk";
			this.lbJunk.Size = new System.Drawing.Size(400, 16);
			this.lbJunk.Text = "Folders with junk messages:";
			// 
			// flJunk
			// 
			this.flJunk.Location = new System.Drawing.Point(8, 184);
			this.flJunk.Name = "flJunk";
			this.flJunk.Size = new System.Drawing.Size(420, 130);
			// 
			// buAddJunk
			// 
			this.buAddJunk.Location = new System.Drawing.Point(436, 184);
			this.buAddJunk.Name = "buAddJunk";
			this.buAddJunk.Size = new System.Drawing.Size(75, 23);
			this.buAddJunk.Text = "Add";
			this.buAddJunk.Click += new System.EventHandler(this.buAddJunk_Click);
			// 
			// buRemoveJunk
			// 
			this.buRemoveJunk.Location = new System.Drawing.Point(436, 214);
			this.buRemoveJunk.Name = "buRemoveJunk";
			this.buRemoveJunk.Size = new System.Drawing.Size(75, 23);
			this.buRemoveJunk.Text = "Remove";
			this.buRemoveJunk.Click += new System.EventHandler(this.buRemoveJunk_Click);
			// 
			// tpContacts
			// 
			this.tpContacts.Controls.Add(this.clContacts);
			this.tpContacts.Text = "Contacts";
			// 
			// clContacts
			// 
			this.clContacts.Location = new System.Drawing.Point(8, 8);
			this.clContacts.Name = "clContacts";
			this.clContacts.Size = new System.Drawing.Size(496, 328);
			// 
			// tpBlocked
			// 
			this.tpBlocked.Controls.Add(this.clBlocked);
			this.tpBlocked.Text = "Blocked";
			// 
			// clBlocked
			// 
			this.clBlocked.Location = new System.Drawing.Point(8, 8);
			this.clBlocked.Name = "clBlocked";
			this.clBlocked.Size = new System.Drawing.Size(496, 328);
			// 
			// tpAlerts
			// 
			this.tpAlerts.Controls.Add(this.chNewMail);
			this.tpAlerts.Controls.Add(this.chGood);
			this.tpAlerts.Controls.Add(this.chUncertain);
			this.tpAlerts.Controls.Add(this.chJunk);
			this.tpAlerts.Controls.Add(this.chNewVersion);
			this.tpAlerts.Text = "Alerts";
			// 
			// chNewMail
			// 
			this.chNewMail.Location = new System.Drawing.Point(16, 16);
			this.chNewMail.Name = "chNewMail";
			this.chNewMail.Size = new System.Drawing.Size(480, 20);
			this.chNewMail.Text = "Show the new mail alert";
			// 
			// chGood
			// 
			this.chGood.Location = new System.Drawing.Point(16, 48);
			this.chGood.Name = "chGood";
			this.chGood.Size = new System.Drawing.Size(480, 20);
			this.chGood.Text = "Open the New Mail Explorer for good messages";
			// 
			// chUncertain
			// 
			this.chUncertain.Location = new System.Drawing.Point(16, 72);
			this.chUncertain.Name = "chUncertain";
			this.chUncertain.Size = new System.Drawing.Size(480, 20);
			this.chUncertain.Text = "Open the New Mail Explorer for uncertain messages";
			// 
			// chJunk
			// 
			this.chJunk.Location = new System.Drawing.Point(16, 96);
			this.chJunk.Name = "chJunk";
			this.chJunk.Size = new System.Drawing.Size(480, 20);
			this.chJunk.Text = "Open the New Mail Explorer for junk messages";
			// 
			// chNewVersion
			// 
			this.chNewVersion.Location = new System.Drawing.Point(16, 128);
			this.chNewVersion.Name = "chNewVersion";
			this.chNewVersion.Size = new System.Drawing.Size(480, 20);
			this.chNewVersion.Text = "Tell me when a new version is available";
			// 
			// tpDatabase
			// 
			this.tpDatabase.Controls.Add(this.gDatabase);
			this.tpDatabase.Controls.Add(this.buChangeDB);
			this.tpDatabase.Controls.Add(this.buNewDB);
			this.tpDatabase.Controls.Add(this.buBackup);
			this.tpDatabase.Controls.Add(this.buTrain);
			this.tpDatabase.Controls.Add(this.buProof);
			this.tpDatabase.Controls.Add(this.buFeatures);
			this.tpDatabase.Text = "Database";
			// 
			// gDatabase
			// 
			this.gDatabase.Location = new System.Drawing.Point(8, 8);
			this.gDatabase.Name = "gDatabase";
			this.gDatabase.Size = new System.Drawing.Size(360, 72);
			// 
			// buChangeDB
			// 
			this.buChangeDB.Location = new System.Drawing.Point(384, 8);
			this.buChangeDB.Name = "buChangeDB";
			this.buChangeDB.Size = new System.Drawing.Size(124, 23);
			this.buChangeDB.Text = "Change database ...";
			this.buChangeDB.Click += new System.EventHandler(this.buChangeDB_Click);
			// 
			// buNewDB
			// 
			this.buNewDB.Location = new System.Drawing.Point(384, 38);
			this.buNewDB.Name = "buNewDB";
			this.buNewDB.Size = new System.Drawing.Size(124, 23);
			this.buNewDB.Text = "New database";
			this.buNewDB.Click += new System.EventHandler(this.buNewDB_Click);
			// 
			// buBackup
			// 
			this.buBackup.Location = new System.Drawing.Point(384, 68);
			this.buBackup.Name = "buBackup";
			this.buBackup.Size = new System.Drawing.Size(124, 23);
			this.buBackup.Text = "Backup";
			this.buBackup.Click += new System.EventHandler(this.buBackup_Click);
			// 
			// buTrain
			// 
			this.buTrain.Location = new System.Drawing.Point(384, 112);
			this.buTrain.Name = "buTrain";
			this.buTrain.Size = new System.Drawing.Size(124, 23);
			this.buTrain.Text = "Train now ...";
			this.buTrain.Click += new System.EventHandler(this.buTrain_Click);
			// 
			// buProof
			// 
			this.buProof.Location = new System.Drawing.Point(384, 142);
			this.buProof.Name = "buProof";
			this.buProof.Size = new System.Drawing.Size(124, 23);
			this.buProof.Text = "Proof console ...";
			this.buProof.Click += new System.EventHandler(this.buProof_Click);
			// 
			// buFeatures
			// 
			this.buFeatures.Location = new System.Drawing.Point(384, 172);
			this.buFeatures.Name = "buFeatures";
			this.buFeatures.Size = new System.Drawing.Size(124, 23);
			this.buFeatures.Text = "Features ...";
			this.buFeatures.Click += new System.EventHandler(this.buFeatures_Click);
			// 
			// buOK
			// 
			this.buOK.Location = new System.Drawing.Point(372, 388);
			this.buOK.Name = "buOK";
			this.buOK.Size = new System.Drawing.Size(75, 23);
			this.buOK.Text = "OK";
			this.buOK.Click += new System.EventHandler(this.buOK_Click);
			// 
			// buCancel
			// 
			this.buCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buCancel.Location = new System.Drawing.Point(456, 388);
			this.buCancel.Name = "buCancel";
			this.buCancel.Size = new System.Drawing.Size(75, 23);
			this.buCancel.Text = "Cancel";
			// 
			// SettingForm
			// 
			this.AcceptButton = this.buOK;
			this.CancelButton = this.buCancel;
			this.ClientSize = new System.Drawing.Size(544, 420);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.buOK);
			this.Controls.Add(this.buCancel);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "RenraVia Configuration";
			this.tabControl1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void buAddGood_Click(object sender, EventArgs e)
		{
			addFolder(Settings.GOOD);
		}

		private void buRemoveGood_Click(object sender, EventArgs e)
		{
			// Drops the selected rows' folders from the clone's good list and redraws it.
			flGood.removeSelected(_settings[Settings.GOOD]);
		}

		private void buAddJunk_Click(object sender, EventArgs e)
		{
			addFolder(Settings.BAD);
		}

		private void buRemoveJunk_Click(object sender, EventArgs e)
		{
			flJunk.removeSelected(_settings[Settings.BAD]);
		}

		private void buChangeDB_Click(object sender, EventArgs e)
		{
			_con.changeDatabaseDialog();
			// Redrawn so the summary describes the database now in use.
			refreshDatabase();
		}

		private void buNewDB_Click(object sender, EventArgs e)
		{
			_con.createNewDatabase();
			refreshDatabase();
		}

		private void buBackup_Click(object sender, EventArgs e)
		{
			_con.backupDatabase();
		}

		private void buTrain_Click(object sender, EventArgs e)
		{
			// Yes trains from scratch, No keeps what was learned, and Cancel returns before any
			// setting is applied.
			DialogResult scratch = MessageBox.Show("Forget what was learned before and train from scratch?", "RenraVia Training", MessageBoxButtons.YesNoCancel);
			if (scratch == DialogResult.Cancel)
				return;
			// The training reads the console's folders, so the ones shown here are applied first.
			_con.setNewSetting(_settings);
			// Snapshot of the console's list, so that afterwards the new entries are exactly those
			// the training added.
			System.Collections.ArrayList before = new System.Collections.ArrayList(_consoleWhite.getItems());
			_con.learnAI(scratch == DialogResult.Yes, true);
			// The addresses the training's contact sync added to the console's list join the copy.
			foreach(string adress in _consoleWhite.getItems())
				if(!before.Contains(adress))
					_white.AddContact(adress);
			clContacts.update(_white);
			refreshDatabase();
		}

		private void buProof_Click(object sender, EventArgs e)
		{
			_con.showTestConsole();
		}

		private void buFeatures_Click(object sender, EventArgs e)
		{
			_con.showFeatureConsole();
		}

		private void buOK_Click(object sender, EventArgs e)
		{
			// _settings is not saved here; the caller takes it through getSettings after the
			// dialog returns OK.
			deliveryUI1.save();
			setBool(UserProperties.POP_NEWMAIL, chNewMail.Checked);
			setBool(UserProperties.POPUP_GOOD, chGood.Checked);
			setBool(UserProperties.POPUP_UNCERTAIN, chUncertain.Checked);
			setBool(UserProperties.POPUP_JUNK, chJunk.Checked);
			setBool(UserProperties.POP_NEWVERSION, chNewVersion.Checked);
			_white.persist();
			_black.persist();
			// Setting DialogResult closes the modal window and returns OK to the ShowDialog
			// caller.
			DialogResult = DialogResult.OK;
		}
	}
}
