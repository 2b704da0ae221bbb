/*
 * Shows a borderless performance-statistics dialog for a jcConsole. The constructor builds the
 * designer controls, then update() asks getGsummaryData for a list of "label,value" rows and
 * resizes the form to fit them. getGsummaryData reads the message totals from AI_Info and the
 * time-window, training and lifetime figures from StatisticManager; Addinfo and AddinfoEx turn
 * each StatisticData into a block of rows. The Reset button resets the console's statistics after
 * a Yes answer and rebuilds the rows.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using _veltavo.org.forms;
using renraVia.org.calleLio;
using renraVia.org.calleLio.messaging;


namespace renraVia.org.calleLio.UI {
	public class StatistsicInfo : System.Windows.Forms.Form {
		private _veltavo.org.forms.GSummary label2;
		private _veltavo.org.forms.GPanel panel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button buCancel;
		private System.Windows.Forms.Button button1;
		private jcConsole _con;
		/// <summary>
		/// The last parsed totals, overwritten by each getGsummaryData call and shown beside the
		/// initial training counts.
		/// </summary>
		float good = 0f;
		float bad = 0f;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public StatistsicInfo(jcConsole con) 
		{
			// _con must be set before update(), which reads it through getGsummaryData.
			_con = con;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Runs after InitializeComponent because it writes to label2, which is created there.
			update();
		}

		private void update()
		{
			this.label2.TextBlock = getGsummaryData(_con);
			// The form grows with the summary text, e.g. a summary 210 high gives 150 + 210 = 360,
			// the designer height.
			int height = 150 + label2.Height;
			this.Height = height;
			this.panel1.Height = height;

			
		}

		public System.Collections.Specialized.StringCollection getGsummaryData(jcConsole con)
		{
			System.Collections.Specialized.StringDictionary info = con.AI_Info;
			System.Collections.Specialized.StringCollection text = new System.Collections.Specialized.StringCollection();

			// float.Parse throws if a key is absent or its value is not a number.
			good = float.Parse(info["GOODMESSAGES"]);
			bad = float.Parse(info["JUNKMESSAGES"]);

			// Entries are "label,value" strings; "-", "--" and " " are entries of their own.
			text.Add("Measuring since," + con.StatisticManager.CreateTime);
			text.Add("-");
			text.Add(" ");

			// The week row is always added, whatever the measuring time.
			Addinfo("This Week", 7, text);

			TimeSpan ts = DateTime.Now - con.StatisticManager.CreateTime;
			// The month row appears only after more than 7 whole days of measuring, the year row
			// only after more than 31.
			if (ts.Days > 7) 
			{
				Addinfo("One Month", 31, text);
			}
			ts = DateTime.Now - con.StatisticManager.CreateTime;
			if (ts.Days > 31) 
			{
				Addinfo("One Year", 365, text);
			}

			text.Add(" ");
			text.Add("Initial Training," + this._con.StatisticManager.InitialTrainingStatistic.Date);
			text.Add("-");
			// The parsed totals appear in brackets after the initial training counts.
			text.Add("Good," + _con.StatisticManager.InitialTrainingStatistic.GoodCount + " (" + good + ")");
			text.Add("Junk," + _con.StatisticManager.InitialTrainingStatistic.JunkCount+ " (" + bad + ")");
			text.Add(" ");

			// The lifetime block uses DatabaseStatistic directly rather than a search, and passes
			// true to get the "--" separator.
			AddinfoEx("Lifetime (since last training):", _con.StatisticManager.DatabaseStatistic, text, true);
			
			return text;
		}
		
		private void Addinfo(string title, int days, System.Collections.Specialized.StringCollection col) 
		{
			// The days value is passed to search, and the StatisticData it returns is formatted
			// without a bold separator.
			StatisticData db_data = _con.StatisticManager.search(days);
			AddinfoEx(title, db_data, col, false);
		}

		private void AddinfoEx(string title, StatisticData  data, System.Collections.Specialized.StringCollection col, bool bold) 
		{
			double percent = 0;
			// The rate is 100 minus the share of messages not recognized or falsely flagged; with
			// a Count of 0 every percentage stays 0.
			if(data.Count > 0) 
				percent = 100 - (100 / data.Count * (data.NotRecon + data.FalsePositiv));

			// For example, Count 50, NotRecon 2 and FalsePositiv 3 give 100 / 50 * 5 = 10, so
			// percent is 90 and the row reads "This Week,50 (90.00%)".
			col.Add(title + "," + data.Count + " (" + percent.ToString("#0.00")+ "%)");
			if (bold) 
			{
				// Only the lifetime block passes bold as true.
				col.Add("--");
			} 
			else 
			{
				col.Add("-");
			}
			if(data.Count > 0) 
				percent = 100 / data.Count * data.NotRecon;
			col.Add("Not recognized," + data.NotRecon + " (" + percent.ToString("#0.00") + "%)");
			if(data.Count > 0) 
				percent = 100 / data.Count * data.FalsePositiv;
			col.Add("False positive," + data.FalsePositiv + " (" + percent.ToString("#0.00") + "%)");
			col.Add(" ");
			col.Add(" ");
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// Owned components are released only on an explicit Dispose, not during finalization.
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof( StatistsicInfo ));
			this.label2 = new _veltavo.org.forms.GSummary();
			this.panel1 = new _veltavo.org.forms.GPanel();
			this.button1 = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.buCancel = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.BeginColor = System.Drawing.SystemColors.ActiveCaption;
			this.label2.BlockIndent = 0F;
			this.label2.EndColor = System.Drawing.SystemColors.Control;
			this.label2.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.label2.HasGradient = false;
			this.label2.Location = new System.Drawing.Point(8, 56);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(288, 72);
			this.label2.TabIndex = 4;
			this.label2.TextBlock = ((System.Collections.Specialized.StringCollection)(resources.GetObject("label2.TextBlock")));
			// 
			// panel1
			// 
			this.panel1.BeginColor = System.Drawing.Color.FromArgb(((System.Byte)(184)), ((System.Byte)(202)), ((System.Byte)(239)));
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.button1,
			this.label1,
			this.buCancel,
			this.label2});
			this.panel1.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(109)), ((System.Byte)(147)), ((System.Byte)(197)));
			this.panel1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.panel1.ForeColor = System.Drawing.Color.White;
			this.panel1.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panel1.HasMiniTitle = true;
			this.panel1.HeadBeginColor = System.Drawing.Color.FromArgb(((System.Byte)(55)), ((System.Byte)(93)), ((System.Byte)(184)));
			this.panel1.HeadEndColor = System.Drawing.Color.FromArgb(((System.Byte)(67)), ((System.Byte)(110)), ((System.Byte)(182)));
			this.panel1.Header = "Junk Chief";
			this.panel1.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.panel1.HeaderHeight = 0;
			this.panel1.Image = null;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Opacity = 0.25F;
			this.panel1.Size = new System.Drawing.Size(304, 360);
			this.panel1.TabIndex = 14;
			// 
			// button1
			// 
			this.button1.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.button1.BackColor = System.Drawing.Color.Transparent;
			this.button1.ForeColor = System.Drawing.Color.Black;
			this.button1.Location = new System.Drawing.Point(16, 320);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 14;
			this.button1.TabStop = false;
			this.button1.Text = "Reset";
			this.button1.UseVisualStyleBackColor = false;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Font = new System.Drawing.Font("Franklin Gothic Medium", 14.25F);
			this.label1.ForeColor = System.Drawing.Color.White;
			this.label1.Location = new System.Drawing.Point(4, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(280, 23);
			this.label1.TabIndex = 13;
			this.label1.Text = "Performance Statistic";
			this.label1.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// buCancel
			// 
			this.buCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.buCancel.BackColor = System.Drawing.Color.Transparent;
			this.buCancel.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buCancel.ForeColor = System.Drawing.Color.Black;
			this.buCancel.Location = new System.Drawing.Point(208, 320);
			this.buCancel.Name = "buCancel";
			this.buCancel.Size = new System.Drawing.Size(75, 23);
			this.buCancel.TabIndex = 0;
			this.buCancel.TabStop = false;
			this.buCancel.Text = "OK";
			this.buCancel.UseVisualStyleBackColor = false;
			// 
			// StatistsicInfo
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(304, 360);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.panel1});
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "StatistsicInfo";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void button1_Click(object sender, System.EventArgs e)
		{
			// Any answer other than Yes leaves the statistics and display unchanged.
			DialogResult result = MessageBox.Show("This will RESET ALL statistics information! Do you want to RESET them ? ","RenraVia Statistics",MessageBoxButtons.YesNo);
			if (result == DialogResult.Yes)
			{
				this._con.ResetStatistics();
				// The text and window height are rebuilt from the reset data before repainting.
				update();
				this.Refresh();
			}
		}
	}
}
