/*
 * Shows one classified message through updateMessage, which can be called again on the same open
 * form for another message. Its token list comes from showTokens, which is static and internal and
 * fills whatever ListView it is given.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using renraVia.org.JMController;
using renraVia.org.JMController.classifying;

namespace renraVia.org.calleLio.UI
{
	/// <summary>
	/// The "Junk?" analysis of one message: its junk probability, its class and the tokens that
	/// decided it.
	/// </summary>
	public class ClassifyerForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lbFrom;
		private System.Windows.Forms.Label lbSubject;
		private System.Windows.Forms.Label lbProbability;
		private System.Windows.Forms.Label lbClass;
		private System.Windows.Forms.ProgressBar pbProbability;
		private System.Windows.Forms.ListView lvTokens;
		private System.Windows.Forms.ColumnHeader chToken;
		private System.Windows.Forms.ColumnHeader chPart;
		private System.Windows.Forms.ColumnHeader chTokenProbability;
		private System.Windows.Forms.ColumnHeader chSeen;
		private System.Windows.Forms.Button buClose;

		public ClassifyerForm()
		{
			InitializeComponent();
		}

		public void updateMessage(ClassifiedMessage aMessage)
		{
			_veltavo.org.messaging.Message m = aMessage.Message;
			lbFrom.Text = "From: " + m.From;
			lbSubject.Text = "Subject: " + m.Subject;
			double p = aMessage.Propability;
			// Propability runs from 0 to 1 and is shown as a percentage: 0.873 gives "87.3 %".
			lbProbability.Text = "Junk probability: " + (p * 100).ToString("0.0") + " %";
			// The bar takes the truncated percentage, 87 for 0.873, clamped to 0..100 so a value
			// outside the bar's range cannot throw.
			pbProbability.Value = Math.Max(0, Math.Min(100, (int)(p * 100)));
			lbClass.Text = "Class: " + aMessage.Class;
			// Other block-list types add no suffix.
			if (aMessage.IsInBlockList == renraVia.org.JMController.blockList.BlockListType.whiteList)
				lbClass.Text += " (sender is a contact)";
			else if (aMessage.IsInBlockList == renraVia.org.JMController.blockList.BlockListType.blackList)
				lbClass.Text += " (sender is blocked)";
			Text = "Junk? - " + m.Subject;
			// Only the final token list of the analysis is shown.
			showTokens(lvTokens, aMessage.Analysis.Final);
		}

		/// <summary>
		/// Lists tokens with their message part, probability and how many learned messages hold them.
		/// </summary>
		internal static void showTokens(ListView lv, IList tokens)
		{
			lv.BeginUpdate();
			lv.Items.Clear();
			// A null list leaves the view empty.
			if (tokens != null)
			{
				foreach (classifyer token in tokens)
				{
					ListViewItem item = new ListViewItem(new string[] { token.Name, "" + token.Part,
						token.Probability.ToString("0.000"), "" + token.AppearesInMessages });
					// Tokens pointing to junk show red, those pointing to good mail green.
					item.ForeColor = token.Probability > 0.5 ? Color.DarkRed : Color.DarkGreen;
					lv.Items.Add(item);
				}
			}
			lv.EndUpdate();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lbFrom = new System.Windows.Forms.Label();
			this.lbSubject = new System.Windows.Forms.Label();
			this.lbProbability = new System.Windows.Forms.Label();
			this.lbClass = new System.Windows.Forms.Label();
			this.pbProbability = new System.Windows.Forms.ProgressBar();
			this.lvTokens = new System.Windows.Forms.ListView();
			this.chToken = new System.Windows.Forms.ColumnHeader();
			this.chPart = new System.Windows.Forms.ColumnHeader();
			this.chTokenProbability = new System.Windows.Forms.ColumnHeader();
			this.chSeen = new System.Windows.Forms.ColumnHeader();
			this.buClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lbFrom
			// 
			this.lbFrom.Location = new System.Drawing.Point(12, 10);
			this.lbFrom.Name = "lbFrom";
			this.lbFrom.Size = new System.Drawing.Size(456, 16);
			// 
			// lbSubject
			// 
			this.lbSubject.Location = new System.Drawing.Point(12, 28);
			this.lbSubject.Name = "lbSubject";
			this.lbSubject.Size = new System.Drawing.Size(456, 16);
			// 
			// lbProbability
			// 
			this.lbProbability.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.lbProbability.Location = new System.Drawing.Point(12, 52);
			this.lbProbability.Name = "lbProbability";
			this.lbProbability.Size = new System.Drawing.Size(200, 16);
			// 
			// pbProbability
			// 
			this.pbProbability.Location = new System.Drawing.Point(216, 52);
			this.pbProbability.Name = "pbProbability";
			this.pbProbability.Size = new System.Drawing.Size(252, 14);
			// 
			// lbClass
			// 
			this.lbClass.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.lbClass.Location = new System.Drawing.Point(12, 72);
			this.lbClass.Name = "lbClass";
			this.lbClass.Size = new System.Drawing.Size(456, 16);
			// 
			// lvTokens
			// 
			this.lvTokens.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.lvTokens.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.chToken, this.chPart, this.chTokenProbability, this.chSeen });
			this.lvTokens.FullRowSelect = true;
			this.lvTokens.Location = new System.Drawing.Point(12, 96);
			this.lvTokens.Name = "lvTokens";
			this.lvTokens.Size = new System.Drawing.Size(456, 250);
			this.lvTokens.TabIndex = 0;
			this.lvTokens.View = System.Windows.Forms.View.Details;
			// 
			// chToken
			// 
			this.chToken.Text = "Deciding token";
			this.chToken.Width = 200;
			// 
			// chPart
			// 
			this.chPart.Text = "Part";
			this.chPart.Width = 80;
			// 
			// chTokenProbability
			// 
			this.chTokenProbability.Text = "Probability";
			this.chTokenProbability.Width = 80;
			// 
			// chSeen
			// 
			this.chSeen.Text = "Messages";
			this.chSeen.Width = 70;
			// 
			// buClose
			// 
			this.buClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.buClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buClose.Location = new System.Drawing.Point(393, 354);
			this.buClose.Name = "buClose";
			this.buClose.Size = new System.Drawing.Size(75, 23);
			this.buClose.TabIndex = 1;
			this.buClose.Text = "Close";
			this.buClose.Click += new System.EventHandler(this.buClose_Click);
			// 
			// ClassifyerForm
			// 
			this.CancelButton = this.buClose;
			this.ClientSize = new System.Drawing.Size(480, 386);
			this.Controls.Add(this.lbFrom);
			this.Controls.Add(this.lbSubject);
			this.Controls.Add(this.lbProbability);
			this.Controls.Add(this.pbProbability);
			this.Controls.Add(this.lbClass);
			this.Controls.Add(this.lvTokens);
			this.Controls.Add(this.buClose);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.Name = "ClassifyerForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Junk?";
			this.ResumeLayout(false);
		}
		#endregion

		private void buClose_Click(object sender, EventArgs e)
		{
			// Close is needed when the form is shown modeless, where the button's DialogResult
			// alone does not close it.
			Close();
		}
	}
}
