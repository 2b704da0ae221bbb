/*
 * Window that collects each message the message processor reports, newest at the top, and lets the
 * user act on the selected rows. Each row keeps its ClassifiedMessage in Tag. The buttons pass
 * that message to the console and then reload the row's class text from the command processor.
 * Reports from other threads are moved onto the UI thread before the list is touched.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using _veltavo.org.messaging;
using renraVia.org.JMController;
using renraVia.org.calleLio.messaging;

namespace renraVia.org.calleLio.UI
{
	/// <summary>
	/// The new-mail explorer: lists every new message with its class and lets the user correct,
	/// open, analyse, trust or block it. Closing only hides the window; it keeps collecting.
	/// </summary>
	public class InboxForm : System.Windows.Forms.Form
	{
		private jcConsole _con;
		private CommandProcessor _cmd;
		private System.Windows.Forms.ListView lvMessages;
		private System.Windows.Forms.ColumnHeader chClass;
		private System.Windows.Forms.ColumnHeader chFrom;
		private System.Windows.Forms.ColumnHeader chSubject;
		private System.Windows.Forms.ColumnHeader chProbability;
		private System.Windows.Forms.ColumnHeader chReceived;
		private System.Windows.Forms.Panel pnButtons;
		private System.Windows.Forms.Button buJunk;
		private System.Windows.Forms.Button buRecover;
		private System.Windows.Forms.Button buContact;
		private System.Windows.Forms.Button buBlock;
		private System.Windows.Forms.Button buAnalyse;
		private System.Windows.Forms.Button buOpen;
		private System.Windows.Forms.Button buClear;

		private delegate void AddCall(ClassifiedMessage aMessage);
		private delegate void ShowCall();

		public InboxForm(MessageProcessor nmm, CommandProcessor cmd, jcConsole con)
		{
			_con = con;
			_cmd = cmd;
			InitializeComponent();
			nmm.OnHasUpdate += new OnUpdate(addMessage);
		}

		/// <summary>
		/// Shows the window from any thread.
		/// </summary>
		public void ShowInvoked()
		{
			if (InvokeRequired)
			{
				// Invoke waits for the UI thread, so the caller returns only after the window has
				// been shown.
				Invoke(new ShowCall(ShowInvoked));
				return;
			}
			Show();
			// Mono loses the column headers of a list shown again after a Hide; setting the view restores them.
			lvMessages.View = View.List;
			lvMessages.View = View.Details;
			if (WindowState == FormWindowState.Minimized)
				WindowState = FormWindowState.Normal;
			BringToFront();
		}

		private void addMessage(ClassifiedMessage aMessage)
		{
			// Null reports, and reports that arrive after the form is disposed, are dropped before
			// any marshalling.
			if (IsDisposed || aMessage == null)
				return;
			if (InvokeRequired)
			{
				// BeginInvoke does not block the reporting thread. The call comes back into this
				// method on the UI thread, where InvokeRequired is false.
				BeginInvoke(new AddCall(addMessage), new object[] { aMessage });
				return;
			}
			_veltavo.org.messaging.Message m = aMessage.Message;
			// The columns follow the header order. The probability gets two decimals, so 0.987
			// shows as 0.99, and the received time uses the short general date format.
			ListViewItem item = new ListViewItem(new string[] { "" + aMessage.Class, m.From, m.Subject,
				aMessage.Propability.ToString("0.00"), m.Received.ToString("g") });
			item.Tag = aMessage;
			lvMessages.Items.Insert(0, item);
			updateTitle();
		}

		private void updateTitle()
		{
			Text = "New Mail Explorer - " + lvMessages.Items.Count + " messages";
		}

		private ArrayList SelectedMessages
		{
			get
			{
				// A new list is built on every read, so the handlers loop over a copy of the
				// selection rather than the live SelectedItems collection.
				ArrayList list = new ArrayList();
				foreach (ListViewItem item in lvMessages.SelectedItems)
					list.Add(item);
				return list;
			}
		}

		/// <summary>
		/// Shows the class each message has after a command.
		/// </summary>
		private void refreshClass(ListViewItem item)
		{
			// The class is read from the command processor instead of the stored
			// ClassifiedMessage, so the row shows the result of the command just run.
			item.Text = "" + _cmd.getActualMessageClass(((ClassifiedMessage)item.Tag).Message);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lvMessages = new System.Windows.Forms.ListView();
			this.chClass = new System.Windows.Forms.ColumnHeader();
			this.chFrom = new System.Windows.Forms.ColumnHeader();
			this.chSubject = new System.Windows.Forms.ColumnHeader();
			this.chProbability = new System.Windows.Forms.ColumnHeader();
			this.chReceived = new System.Windows.Forms.ColumnHeader();
			this.pnButtons = new System.Windows.Forms.Panel();
			this.buJunk = new System.Windows.Forms.Button();
			this.buRecover = new System.Windows.Forms.Button();
			this.buContact = new System.Windows.Forms.Button();
			this.buBlock = new System.Windows.Forms.Button();
			this.buAnalyse = new System.Windows.Forms.Button();
			this.buOpen = new System.Windows.Forms.Button();
			this.buClear = new System.Windows.Forms.Button();
			this.pnButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// lvMessages
			// 
			this.lvMessages.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.chClass, this.chFrom, this.chSubject, this.chProbability, this.chReceived });
			this.lvMessages.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvMessages.FullRowSelect = true;
			this.lvMessages.HideSelection = false;
			this.lvMessages.Name = "lvMessages";
			this.lvMessages.TabIndex = 0;
			this.lvMessages.View = System.Windows.Forms.View.Details;
			this.lvMessages.DoubleClick += new System.EventHandler(this.buOpen_Click);
			// 
			// chClass
			// 
			this.chClass.Text = "Class";
			this.chClass.Width = 90;
			// 
			// chFrom
			// 
			this.chFrom.Text = "From";
			this.chFrom.Width = 180;
			// 
			// chSubject
			// 
			this.chSubject.Text = "Subject";
			this.chSubject.Width = 250;
			// 
			// chProbability
			// 
			this.chProbability.Text = "Junk Probability";
			this.chProbability.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.chProbability.Width = 100;
			// 
			// chReceived
			// 
			this.chReceived.Text = "Received";
			this.chReceived.Width = 120;
			// 
			// pnButtons
			// 
			this.pnButtons.Controls.Add(this.buJunk);
			this.pnButtons.Controls.Add(this.buRecover);
			this.pnButtons.Controls.Add(this.buContact);
			this.pnButtons.Controls.Add(this.buBlock);
			this.pnButtons.Controls.Add(this.buAnalyse);
			this.pnButtons.Controls.Add(this.buOpen);
			this.pnButtons.Controls.Add(this.buClear);
			this.pnButtons.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnButtons.Name = "pnButtons";
			this.pnButtons.Size = new System.Drawing.Size(760, 36);
			// 
			// buJunk
			// 
			this.buJunk.Location = new System.Drawing.Point(6, 6);
			this.buJunk.Name = "buJunk";
			this.buJunk.Size = new System.Drawing.Size(100, 23);
			this.buJunk.Text = "Delete as Junk";
			this.buJunk.Click += new System.EventHandler(this.buJunk_Click);
			// 
			// buRecover
			// 
			this.buRecover.Location = new System.Drawing.Point(110, 6);
			this.buRecover.Name = "buRecover";
			this.buRecover.Size = new System.Drawing.Size(100, 23);
			this.buRecover.Text = "Recover";
			this.buRecover.Click += new System.EventHandler(this.buRecover_Click);
			// 
			// buContact
			// 
			this.buContact.Location = new System.Drawing.Point(214, 6);
			this.buContact.Name = "buContact";
			this.buContact.Size = new System.Drawing.Size(100, 23);
			this.buContact.Text = "Add Contact";
			this.buContact.Click += new System.EventHandler(this.buContact_Click);
			// 
			// buBlock
			// 
			this.buBlock.Location = new System.Drawing.Point(318, 6);
			this.buBlock.Name = "buBlock";
			this.buBlock.Size = new System.Drawing.Size(100, 23);
			this.buBlock.Text = "Block Sender";
			this.buBlock.Click += new System.EventHandler(this.buBlock_Click);
			// 
			// buAnalyse
			// 
			this.buAnalyse.Location = new System.Drawing.Point(422, 6);
			this.buAnalyse.Name = "buAnalyse";
			this.buAnalyse.Size = new System.Drawing.Size(100, 23);
			this.buAnalyse.Text = "Junk?";
			this.buAnalyse.Click += new System.EventHandler(this.buAnalyse_Click);
			// 
			// buOpen
			// 
			this.buOpen.Location = new System.Drawing.Point(526, 6);
			this.buOpen.Name = "buOpen";
			this.buOpen.Size = new System.Drawing.Size(100, 23);
			this.buOpen.Text = "Open";
			this.buOpen.Click += new System.EventHandler(this.buOpen_Click);
			// 
			// buClear
			// 
			this.buClear.Location = new System.Drawing.Point(630, 6);
			this.buClear.Name = "buClear";
			this.buClear.Size = new System.Drawing.Size(100, 23);
			this.buClear.Text = "Clear List";
			this.buClear.Click += new System.EventHandler(this.buClear_Click);
			// 
			// InboxForm
			// 
			this.ClientSize = new System.Drawing.Size(760, 360);
			this.Controls.Add(this.lvMessages);
			this.Controls.Add(this.pnButtons);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.Name = "InboxForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "New Mail Explorer";
			this.pnButtons.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void buJunk_Click(object sender, EventArgs e)
		{
			// Every selected message is marked first, and a single CommitAll follows the loop. The
			// rows are refreshed only after that commit.
			foreach (ListViewItem item in SelectedMessages)
				_con.DeleteAsSpam(((ClassifiedMessage)item.Tag).Message, false);
			_con.CommitAll();
			foreach (ListViewItem item in SelectedMessages)
				refreshClass(item);
		}

		private void buRecover_Click(object sender, EventArgs e)
		{
			foreach (ListViewItem item in SelectedMessages)
				_con.TreasAsGood(((ClassifiedMessage)item.Tag).Message, false);
			_con.CommitAll();
			foreach (ListViewItem item in SelectedMessages)
				refreshClass(item);
		}

		private void buContact_Click(object sender, EventArgs e)
		{
			// Each contact is added and its row refreshed one message at a time, with no CommitAll
			// step.
			foreach (ListViewItem item in SelectedMessages)
			{
				_con.AddContact(((ClassifiedMessage)item.Tag).Message);
				refreshClass(item);
			}
		}

		private void buBlock_Click(object sender, EventArgs e)
		{
			foreach (ListViewItem item in SelectedMessages)
			{
				_con.AddBlocked(((ClassifiedMessage)item.Tag).Message);
				refreshClass(item);
			}
		}

		private void buAnalyse_Click(object sender, EventArgs e)
		{
			foreach (ListViewItem item in SelectedMessages)
				_con.showAnalysisFor(((ClassifiedMessage)item.Tag).Message);
		}

		private void buOpen_Click(object sender, EventArgs e)
		{
			foreach (ListViewItem item in SelectedMessages)
				_con.showMessage(((ClassifiedMessage)item.Tag).Message);
		}

		private void buClear_Click(object sender, EventArgs e)
		{
			// Only the list rows are removed, and the title count drops to 0.
			lvMessages.Items.Clear();
			updateTitle();
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// The console keeps this window for the whole session, so the user closing it only hides it.
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				Hide();
			}
			base.OnFormClosing(e);
		}
	}
}
