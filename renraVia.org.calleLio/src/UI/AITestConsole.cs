/*
 * Runs a proof processor got from the console, shows its progress, then lists one of its five
 * result lists as chosen in the combo box. Processor events may arrive off the UI thread, so the
 * progress and finish handlers post themselves back with BeginInvoke before touching controls.
 * Each row keeps its ClassifiedMessage in Tag, which Open, Junk? and Remove hand to the console or
 * the processor.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using renraVia.org.JMController;
using renraVia.org.calleLio.messaging;

namespace renraVia.org.calleLio.UI
{
	/// <summary>
	/// The proof console: classifies every message of the good and junk folders again and lists
	/// the ones the training gets wrong or is unsure about.
	/// </summary>
	public class AITestConsole : System.Windows.Forms.Form
	{
		/// <summary>
		/// The order must match the case indices in CurrentList and the index tests in fillList and
		/// buRemove_Click.
		/// </summary>
		private static readonly string[] LISTS = { "Junk not recognized", "Good classified as junk", "Possible junk", "Possible good", "Uncertain" };

		private jcConsole _con;
		private AIProofProcessor _proof;
		/// <summary>
		/// Counts the current run's discrepancies; it is reset on each start and shown in the
		/// progress and finish text.
		/// </summary>
		private int _errors;
		private System.Windows.Forms.Button buStart;
		private System.Windows.Forms.Button buCancel;
		private System.Windows.Forms.Label lbProgress;
		private System.Windows.Forms.ProgressBar pbTotal;
		private System.Windows.Forms.ComboBox cbList;
		private System.Windows.Forms.ListView lvMessages;
		private System.Windows.Forms.ColumnHeader chFrom;
		private System.Windows.Forms.ColumnHeader chSubject;
		private System.Windows.Forms.ColumnHeader chProbability;
		private System.Windows.Forms.ColumnHeader chClass;
		private System.Windows.Forms.Button buOpen;
		private System.Windows.Forms.Button buAnalyse;
		private System.Windows.Forms.Button buRemove;

		/// <summary>
		/// These match the handler signatures, so BeginInvoke can post the same handler onto the UI
		/// thread.
		/// </summary>
		private delegate void ProgressCall(int type, int current, int max, int currentTotal, int maxTotal, string folder);
		private delegate void FinishCall(FinishType type);

		public AITestConsole(jcConsole con)
		{
			_con = con;
			InitializeComponent();
			cbList.Items.AddRange(LISTS);
			cbList.SelectedIndex = 0;
		}

		private void buStart_Click(object sender, EventArgs e)
		{
			_errors = 0;
			// Each run gets a new processor, and its handlers are attached before start so early
			// events are not missed.
			_proof = _con.createProofProcessor();
			_proof.OnMakeProgress += new OnProgress(proof_OnMakeProgress);
			_proof.OnError += new OnProofDiscrepancy(proof_OnError);
			_proof.OnHasFinished += new OnFinish(proof_OnHasFinished);
			buStart.Enabled = false;
			buCancel.Enabled = true;
			lvMessages.Items.Clear();
			lbProgress.Text = "Checking the training folders ...";
			_proof.start();
		}

		private void buCancel_Click(object sender, EventArgs e)
		{
			if (_proof != null)
				_proof.cancel();
		}

		private void proof_OnError()
		{
			// Only counts; the number reaches the screen with the next progress or finish call.
			_errors++;
		}

		private void proof_OnMakeProgress(int type, int current, int max, int currentTotal, int maxTotal, string folder)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new ProgressCall(proof_OnMakeProgress), new object[] { type, current, max, currentTotal, maxTotal, folder });
				return;
			}
			// A maximum of at least 1 keeps the range non-empty when maxTotal is 0, and the cap
			// keeps Value inside it: maxTotal 0, currentTotal 0 gives Maximum 1, Value 0.
			pbTotal.Maximum = Math.Max(1, maxTotal);
			pbTotal.Value = Math.Min(currentTotal, pbTotal.Maximum);
			lbProgress.Text = folder + ": " + current + " of " + max + ", " + _errors + " discrepancies";
		}

		private void proof_OnHasFinished(FinishType type)
		{
			// The processor can finish after the form is closed, and posting to a disposed form
			// would fail.
			if (IsDisposed)
				return;
			if (InvokeRequired)
			{
				BeginInvoke(new FinishCall(proof_OnHasFinished), new object[] { type });
				return;
			}
			lbProgress.Text = (type == FinishType.Normal ? "Finished: " : "Cancelled: ") + _errors + " discrepancies";
			buStart.Enabled = true;
			buCancel.Enabled = false;
			fillList();
		}

		private IList CurrentList
		{
			get
			{
				// Before the first run there is no processor, so the view fills with nothing.
				if (_proof == null)
					return new ArrayList();
				switch (cbList.SelectedIndex)
				{
					case 0: return _proof.getNotRecognizedList();
					case 1: return _proof.getWrongClassifiedList();
					case 2: return _proof.getPossibleJunk();
					case 3: return _proof.getPossibleGood();
					// Index 4, or any other, shows the uncertain list.
					default: return _proof.getUncertainList();
				}
			}
		}

		private void fillList()
		{
			lvMessages.BeginUpdate();
			lvMessages.Items.Clear();
			foreach (ClassifiedMessage cm in CurrentList)
			{
				ListViewItem item = new ListViewItem(new string[] { cm.Message.From, cm.Message.Subject, cm.Propability.ToString("0.00"), "" + cm.Class });
				item.Tag = cm;
				lvMessages.Items.Add(item);
			}
			lvMessages.EndUpdate();
			// Only the two error lists are kept by the processor; the others are built on each call.
			buRemove.Enabled = cbList.SelectedIndex < 2;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.buStart = new System.Windows.Forms.Button();
			this.buCancel = new System.Windows.Forms.Button();
			this.lbProgress = new System.Windows.Forms.Label();
			this.pbTotal = new System.Windows.Forms.ProgressBar();
			this.cbList = new System.Windows.Forms.ComboBox();
			this.lvMessages = new System.Windows.Forms.ListView();
			this.chFrom = new System.Windows.Forms.ColumnHeader();
			this.chSubject = new System.Windows.Forms.ColumnHeader();
			this.chProbability = new System.Windows.Forms.ColumnHeader();
			this.chClass = new System.Windows.Forms.ColumnHeader();
			this.buOpen = new System.Windows.Forms.Button();
			this.buAnalyse = new System.Windows.Forms.Button();
			this.buRemove = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// buStart
			// 
			this.buStart.Location = new System.Drawing.Point(12, 12);
			this.buStart.Name = "buStart";
			this.buStart.Size = new System.Drawing.Size(90, 23);
			this.buStart.TabIndex = 0;
			this.buStart.Text = "Start proof";
			this.buStart.Click += new System.EventHandler(this.buStart_Click);
			// 
			// buCancel
			// 
			this.buCancel.Enabled = false;
			this.buCancel.Location = new System.Drawing.Point(108, 12);
			this.buCancel.Name = "buCancel";
			this.buCancel.Size = new System.Drawing.Size(90, 23);
			this.buCancel.TabIndex = 1;
			this.buCancel.Text = "Cancel";
			this.buCancel.Click += new System.EventHandler(this.buCancel_Click);
			// 
			// lbProgress
			// 
			this.lbProgress.Location = new System.Drawing.Point(208, 16);
			this.lbProgress.Name = "lbProgress";
			this.lbProgress.Size = new System.Drawing.Size(420, 16);
			this.lbProgress.Text = "Classifies the messages of the training folders again.";
			// 
			// pbTotal
			// 
			this.pbTotal.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.pbTotal.Location = new System.Drawing.Point(12, 42);
			this.pbTotal.Name = "pbTotal";
			this.pbTotal.Size = new System.Drawing.Size(616, 14);
			// 
			// cbList
			// 
			this.cbList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbList.Location = new System.Drawing.Point(12, 64);
			this.cbList.Name = "cbList";
			this.cbList.Size = new System.Drawing.Size(240, 21);
			this.cbList.TabIndex = 2;
			this.cbList.SelectedIndexChanged += new System.EventHandler(this.cbList_SelectedIndexChanged);
			// 
			// lvMessages
			// 
			this.lvMessages.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.lvMessages.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.chFrom, this.chSubject, this.chProbability, this.chClass });
			this.lvMessages.FullRowSelect = true;
			this.lvMessages.HideSelection = false;
			this.lvMessages.Location = new System.Drawing.Point(12, 92);
			this.lvMessages.Name = "lvMessages";
			this.lvMessages.Size = new System.Drawing.Size(616, 268);
			this.lvMessages.TabIndex = 3;
			this.lvMessages.View = System.Windows.Forms.View.Details;
			this.lvMessages.DoubleClick += new System.EventHandler(this.buOpen_Click);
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
			this.chProbability.Text = "Probability";
			this.chProbability.Width = 80;
			// 
			// chClass
			// 
			this.chClass.Text = "Class";
			this.chClass.Width = 90;
			// 
			// buOpen
			// 
			this.buOpen.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.buOpen.Location = new System.Drawing.Point(12, 368);
			this.buOpen.Name = "buOpen";
			this.buOpen.Size = new System.Drawing.Size(90, 23);
			this.buOpen.TabIndex = 4;
			this.buOpen.Text = "Open";
			this.buOpen.Click += new System.EventHandler(this.buOpen_Click);
			// 
			// buAnalyse
			// 
			this.buAnalyse.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.buAnalyse.Location = new System.Drawing.Point(108, 368);
			this.buAnalyse.Name = "buAnalyse";
			this.buAnalyse.Size = new System.Drawing.Size(90, 23);
			this.buAnalyse.TabIndex = 5;
			this.buAnalyse.Text = "Junk?";
			this.buAnalyse.Click += new System.EventHandler(this.buAnalyse_Click);
			// 
			// buRemove
			// 
			this.buRemove.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.buRemove.Location = new System.Drawing.Point(204, 368);
			this.buRemove.Name = "buRemove";
			this.buRemove.Size = new System.Drawing.Size(110, 23);
			this.buRemove.TabIndex = 6;
			this.buRemove.Text = "Remove from list";
			this.buRemove.Click += new System.EventHandler(this.buRemove_Click);
			// 
			// AITestConsole
			// 
			this.ClientSize = new System.Drawing.Size(640, 400);
			this.Controls.Add(this.buStart);
			this.Controls.Add(this.buCancel);
			this.Controls.Add(this.lbProgress);
			this.Controls.Add(this.pbTotal);
			this.Controls.Add(this.cbList);
			this.Controls.Add(this.lvMessages);
			this.Controls.Add(this.buOpen);
			this.Controls.Add(this.buAnalyse);
			this.Controls.Add(this.buRemove);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.Name = "AITestConsole";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "RenraVia Proof Console";
			this.ResumeLayout(false);
		}
		#endregion

		private void cbList_SelectedIndexChanged(object sender, EventArgs e)
		{
			fillList();
		}

		private void buOpen_Click(object sender, EventArgs e)
		{
			// Double-clicking the list also lands here.
			foreach (ListViewItem item in lvMessages.SelectedItems)
				_con.showMessage(((ClassifiedMessage)item.Tag).Message);
		}

		private void buAnalyse_Click(object sender, EventArgs e)
		{
			foreach (ListViewItem item in lvMessages.SelectedItems)
				_con.showAnalysisFor(((ClassifiedMessage)item.Tag).Message);
		}

		private void buRemove_Click(object sender, EventArgs e)
		{
			foreach (ListViewItem item in lvMessages.SelectedItems)
			{
				// fillList enables Remove only for lists 0 and 1, so any other index here means
				// the wrong-classified list.
				if (cbList.SelectedIndex == 0)
					_proof.removeNotRecognizedList((ClassifiedMessage)item.Tag);
				else
					_proof.removeWrongClassifiedList((ClassifiedMessage)item.Tag);
			}
			// Refilled from the processor, so removed rows disappear.
			fillList();
		}

		protected override void OnClosed(EventArgs e)
		{
			// Stops a running proof so it does not keep working and calling back after the window
			// is gone.
			if (_proof != null)
				_proof.cancel();
			base.OnClosed(e);
		}
	}
}
