/*
 * Shows the junk and recovery folders held in a Settings object, and edits whether a recovered
 * message's sender goes to contacts. setConsole must come first. Then update stores the Settings
 * and fills the controls through refresh. The Browse buttons pick a folder through the console and
 * write it into the Settings at once, while the two contact boxes reach the stored property only
 * when save is called.
 */
using _veltavo.org.messaging;
using _veltavo.org.util;

using renraVia.org.calleLio.settings;
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace renraVia.org.calleLio.UI
{
	/// <summary>
	/// Edits the junk and recovery folders and whether a recovered message's sender is added to
	/// contacts.
	/// </summary>
	public class DeliveryUI : System.Windows.Forms.UserControl
	{

		#region ui

		private System.Windows.Forms.Button buSet;
		/// <summary>
		/// Set by update; refresh and both Browse handlers read it, so update must run before
		/// either button is used.
		/// </summary>
		private Settings	_currentSetting;
		/// <summary>
		/// Set by setConsole; it supplies both the folder picker and the property store that
		/// refresh reads and save writes.
		/// </summary>
		private jcConsole _con;

		#endregion

		private System.Windows.Forms.Button buSetInbox;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		/// <summary>
		/// Both folder boxes are read-only, so their text changes only through refresh and the
		/// Browse handlers.
		/// </summary>
		private System.Windows.Forms.TextBox tbJunkFolder;
		private System.Windows.Forms.TextBox tbInbox;
		private System.Windows.Forms.CheckBox chAddContact;
		private System.Windows.Forms.CheckBox chAskAddContact;
		private System.ComponentModel.Container components = null;

		public DeliveryUI()
		{
			InitializeComponent();
		}


		public void setConsole (jcConsole con)
		{
			_con = con;
		}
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
			this.buSetInbox = new System.Windows.Forms.Button();
			this.buSet = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.tbJunkFolder = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.chAskAddContact = new System.Windows.Forms.CheckBox();
			this.chAddContact = new System.Windows.Forms.CheckBox();
			this.tbInbox = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// buSetInbox
			// 
			this.buSetInbox.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.buSetInbox.ForeColor = System.Drawing.SystemColors.ControlText;
			this.buSetInbox.Location = new System.Drawing.Point(416, 64);
			this.buSetInbox.Name = "buSetInbox";
			this.buSetInbox.TabIndex = 1;
			this.buSetInbox.Text = "Browse";
			this.buSetInbox.Click += new System.EventHandler(this.buSetInbox_Click);
			// 
			// buSet
			// 
			this.buSet.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.buSet.ForeColor = System.Drawing.SystemColors.ControlText;
			this.buSet.Location = new System.Drawing.Point(416, 65);
			this.buSet.Name = "buSet";
			this.buSet.TabIndex = 2;
			this.buSet.Text = "Browse";
			this.buSet.Click += new System.EventHandler(this.buSet_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.tbJunkFolder);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.buSet);
			this.groupBox1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBox1.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(70)), ((System.Byte)(213)));
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(504, 104);
			this.groupBox1.TabIndex = 6;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Junk";
			// 
			// tbJunkFolder
			// 
			this.tbJunkFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.tbJunkFolder.BackColor = System.Drawing.SystemColors.Control;
			this.tbJunkFolder.ForeColor = System.Drawing.SystemColors.ControlText;
			this.tbJunkFolder.Location = new System.Drawing.Point(16, 64);
			this.tbJunkFolder.Name = "tbJunkFolder";
			this.tbJunkFolder.ReadOnly = true;
			this.tbJunkFolder.Size = new System.Drawing.Size(384, 21);
			this.tbJunkFolder.TabIndex = 4;
			this.tbJunkFolder.Text = "textBox1";
			// 
			// label4
			// 
			this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.label4.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label4.Location = new System.Drawing.Point(16, 25);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(472, 32);
			this.label4.TabIndex = 3;
			this.label4.Text = "Set the Folder where Junk messages are moved into.";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(0, 0);
			this.label3.Name = "label3";
			this.label3.TabIndex = 0;
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox2.Controls.Add(this.chAskAddContact);
			this.groupBox2.Controls.Add(this.chAddContact);
			this.groupBox2.Controls.Add(this.tbInbox);
			this.groupBox2.Controls.Add(this.label6);
			this.groupBox2.Controls.Add(this.buSetInbox);
			this.groupBox2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBox2.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(70)), ((System.Byte)(213)));
			this.groupBox2.Location = new System.Drawing.Point(0, 120);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(504, 152);
			this.groupBox2.TabIndex = 7;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Recovery";
			// 
			// chAskAddContact
			// 
			this.chAskAddContact.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.chAskAddContact.ForeColor = System.Drawing.SystemColors.ControlText;
			this.chAskAddContact.Location = new System.Drawing.Point(16, 112);
			this.chAskAddContact.Name = "chAskAddContact";
			this.chAskAddContact.Size = new System.Drawing.Size(464, 24);
			this.chAskAddContact.TabIndex = 6;
			this.chAskAddContact.Text = "Ask befor adding contact.";
			// 
			// chAddContact
			// 
			this.chAddContact.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.chAddContact.ForeColor = System.Drawing.SystemColors.ControlText;
			this.chAddContact.Location = new System.Drawing.Point(16, 96);
			this.chAddContact.Name = "chAddContact";
			this.chAddContact.Size = new System.Drawing.Size(464, 16);
			this.chAddContact.TabIndex = 5;
			this.chAddContact.Text = "Add the address of a recovered message to the contact list.";
			this.chAddContact.CheckedChanged += new System.EventHandler(this.chAddContact_CheckedChanged);
			// 
			// tbInbox
			// 
			this.tbInbox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.tbInbox.BackColor = System.Drawing.SystemColors.Control;
			this.tbInbox.Location = new System.Drawing.Point(16, 64);
			this.tbInbox.Name = "tbInbox";
			this.tbInbox.ReadOnly = true;
			this.tbInbox.Size = new System.Drawing.Size(384, 21);
			this.tbInbox.TabIndex = 4;
			this.tbInbox.Text = "textBox1";
			// 
			// label6
			// 
			this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.label6.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label6.Location = new System.Drawing.Point(16, 25);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(472, 32);
			this.label6.TabIndex = 3;
			this.label6.Text = "Set the Folder into which recovered messages are moved. This is normally the Inbo" +
				"x.";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(0, 0);
			this.label5.Name = "label5";
			this.label5.TabIndex = 0;
			// 
			// DeliveryUI
			// 
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Font = new System.Drawing.Font("Tahoma", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "DeliveryUI";
			this.Size = new System.Drawing.Size(504, 280);
			this.Load += new System.EventHandler(this.DeliveryUI_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void DeliveryUI_Load(object sender, System.EventArgs e)
		{	
		}

		/// <summary>
		/// setConsole must be called before this, since refresh reads properties through the
		/// console.
		/// </summary>
		public void update (Settings currentSetting)
		{
			_currentSetting = currentSetting;
			refresh ();
		}

		public void save ()
		{
			// The two boxes map to one property: ASK when both are ticked, ADD when only adding is
			// ticked, DISABLED otherwise.
			if (chAddContact.Checked &&
				chAskAddContact.Checked)
			{
				_con.Properties.setProperty (UserProperties.ADDRECOVERCONTACT,"ASK");
			}
			else if (chAddContact.Checked && 
				chAskAddContact.Checked == false)
			{
				_con.Properties.setProperty (UserProperties.ADDRECOVERCONTACT,"ADD");
			}
			else
			{
				// Example: add unticked with ask ticked stores DISABLED, and refresh reads that
				// back as add unticked, ask ticked and disabled.
				_con.Properties.setProperty (UserProperties.ADDRECOVERCONTACT,"DISABLED");
			}
		}

		public void refresh ()
		{
			// A missing default folder is shown as an empty box.
			tbJunkFolder.Text = _currentSetting.DefaultSPAM == null ? "" : _currentSetting.DefaultSPAM.FullName;
			tbInbox.Text	  = _currentSetting.DefaultInbox == null ? "" : _currentSetting.DefaultInbox.FullName;

			String value = _con.Properties.AsString (UserProperties.ADDRECOVERCONTACT);
			
			// Any stored value other than ASK or ADD clears chAddContact and leaves the ask box
			// disabled and ticked.
			chAskAddContact.Enabled = false;
			chAskAddContact.Checked = true;
			// Setting chAddContact.Checked can raise CheckedChanged, which sets the ask box's
			// Enabled from it; the result matches the explicit Enabled assignments either way.
			chAddContact.Checked = false;
			if ("ASK".Equals (value))
			{
				chAddContact.Checked = true;
				chAskAddContact.Checked = true;
				chAskAddContact.Enabled = true;
			}
			else if ("ADD".Equals (value))
			{
				chAddContact.Checked = true;
				chAskAddContact.Checked = false;
				chAskAddContact.Enabled = true;

			}
		}

		private void buSet_Click(object sender, System.EventArgs e)
		{
			Folder f = _con.PickFolder ();
			// A null pick changes neither the setting nor the text box.
			if (f != null)
			{
				// The junk setting holds only the picked folder, so the list is cleared before
				// adding.
				_currentSetting[Settings.SPAM].clear ();
				_currentSetting[Settings.SPAM].addFolder  (f);
				_currentSetting[Settings.SPAM].Default  = f;
				// The box shows the setting's reported default rather than f itself.
				tbJunkFolder.Text = _currentSetting.DefaultSPAM == null ? "" : _currentSetting.DefaultSPAM.FullName;
			}
		}

		private void buSetInbox_Click(object sender, System.EventArgs e)
		{
			Folder f = _con.PickFolder ();
			if (f != null)
			{
				// Inboxes accumulate; the picked folder is added and made the default without
				// removing the others.
				_currentSetting[Settings.INBOXES].addFolder  (f);
				_currentSetting[Settings.INBOXES].Default  = f;
				tbInbox.Text	  = _currentSetting.DefaultInbox == null ? "" : _currentSetting.DefaultInbox.FullName;
			}
		}

		private void chAddContact_CheckedChanged(object sender, System.EventArgs e)
		{
			// Asking before adding only makes sense while adding is enabled.
			chAskAddContact.Enabled = chAddContact.Checked;
		}
	}
}
