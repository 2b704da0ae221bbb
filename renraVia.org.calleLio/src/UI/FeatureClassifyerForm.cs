/*
 * Test window that builds a message from three text boxes, runs it through the junk controller's
 * full classification, and shows the probability, the class and the features found in a list view.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using _veltavo.org.messaging;
using renraVia.org.JMController;

namespace renraVia.org.calleLio.UI
{
	/// <summary>
	/// The feature console: shows the state of the junk feature analysis and classifies a typed-in
	/// message, listing the junk features found in it.
	/// </summary>
	public class FeatureClassifyerForm : System.Windows.Forms.Form
	{
		private JunkMessagesController _jmc;
		private System.Windows.Forms.Label lbState;
		private System.Windows.Forms.Label lbFrom;
		private System.Windows.Forms.TextBox tbFrom;
		private System.Windows.Forms.Label lbSubject;
		private System.Windows.Forms.TextBox tbSubject;
		private System.Windows.Forms.TextBox tbBody;
		private System.Windows.Forms.Button buClassify;
		private System.Windows.Forms.Label lbResult;
		private System.Windows.Forms.ListView lvFeatures;
		private System.Windows.Forms.ColumnHeader chFeature;
		private System.Windows.Forms.ColumnHeader chPart;
		private System.Windows.Forms.ColumnHeader chProbability;
		private System.Windows.Forms.ColumnHeader chSeen;

		public FeatureClassifyerForm(JunkMessagesController jmc)
		{
			_jmc = jmc;
			InitializeComponent();
			// The status line is filled only here, so it shows the feature state as it was when
			// the form opened.
			lbState.Text = "Features: " + (jmc.UseFeatures ? "on" : "off") + ", state " + jmc.FeatuteState + ", " + jmc.FeaturesCount + " learned";
		}

		private void buClassify_Click(object sender, EventArgs e)
		{
			// The sender goes in as a header line, made of From, the typed text and CRLF, while
			// subject and body are passed as separate arguments.
			_veltavo.org.messaging.Message m = new LocalMessage("From: " + tbFrom.Text + "\r\n", tbSubject.Text, tbBody.Text, null);
			ClassifiedMessage cm = _jmc.classifyMessage(m, ClassifyMethod.FULL);
			// The probability is scaled to a percentage with one decimal, so 0.873 shows as 87.3
			// %.
			lbResult.Text = "Junk probability " + (cm.Propability * 100).ToString("0.0") + " %, class " + cm.Class
				+ ", " + cm.Analysis.Features.Count + " features found";
			ClassifyerForm.showTokens(lvFeatures, cm.Analysis.Features);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Enter triggers Classify through AcceptButton, except in the body box, where
		/// AcceptsReturn makes Enter insert a new line.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbState = new System.Windows.Forms.Label();
			this.lbFrom = new System.Windows.Forms.Label();
			this.tbFrom = new System.Windows.Forms.TextBox();
			this.lbSubject = new System.Windows.Forms.Label();
			this.tbSubject = new System.Windows.Forms.TextBox();
			this.tbBody = new System.Windows.Forms.TextBox();
			this.buClassify = new System.Windows.Forms.Button();
			this.lbResult = new System.Windows.Forms.Label();
			this.lvFeatures = new System.Windows.Forms.ListView();
			this.chFeature = new System.Windows.Forms.ColumnHeader();
			this.chPart = new System.Windows.Forms.ColumnHeader();
			this.chProbability = new System.Windows.Forms.ColumnHeader();
			this.chSeen = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// lbState
			// 
			this.lbState.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.lbState.Location = new System.Drawing.Point(12, 10);
			this.lbState.Name = "lbState";
			this.lbState.Size = new System.Drawing.Size(456, 16);
			// 
			// lbFrom
			// 
			this.lbFrom.Location = new System.Drawing.Point(12, 36);
			this.lbFrom.Name = "lbFrom";
			this.lbFrom.Size = new System.Drawing.Size(60, 16);
			this.lbFrom.Text = "From:";
			// 
			// tbFrom
			// 
			this.tbFrom.Location = new System.Drawing.Point(76, 34);
			this.tbFrom.Name = "tbFrom";
			this.tbFrom.Size = new System.Drawing.Size(392, 21);
			this.tbFrom.TabIndex = 0;
			// 
			// lbSubject
			// 
			this.lbSubject.Location = new System.Drawing.Point(12, 62);
			this.lbSubject.Name = "lbSubject";
			this.lbSubject.Size = new System.Drawing.Size(60, 16);
			this.lbSubject.Text = "Subject:";
			// 
			// tbSubject
			// 
			this.tbSubject.Location = new System.Drawing.Point(76, 60);
			this.tbSubject.Name = "tbSubject";
			this.tbSubject.Size = new System.Drawing.Size(392, 21);
			this.tbSubject.TabIndex = 1;
			// 
			// tbBody
			// 
			this.tbBody.AcceptsReturn = true;
			this.tbBody.Location = new System.Drawing.Point(12, 88);
			this.tbBody.Multiline = true;
			this.tbBody.Name = "tbBody";
			this.tbBody.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.tbBody.Size = new System.Drawing.Size(456, 110);
			this.tbBody.TabIndex = 2;
			// 
			// buClassify
			// 
			this.buClassify.Location = new System.Drawing.Point(393, 206);
			this.buClassify.Name = "buClassify";
			this.buClassify.Size = new System.Drawing.Size(75, 23);
			this.buClassify.TabIndex = 3;
			this.buClassify.Text = "Classify";
			this.buClassify.Click += new System.EventHandler(this.buClassify_Click);
			// 
			// lbResult
			// 
			this.lbResult.Location = new System.Drawing.Point(12, 210);
			this.lbResult.Name = "lbResult";
			this.lbResult.Size = new System.Drawing.Size(372, 16);
			this.lbResult.Text = "Type a message and press Classify.";
			// 
			// lvFeatures
			// 
			this.lvFeatures.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.chFeature, this.chPart, this.chProbability, this.chSeen });
			this.lvFeatures.FullRowSelect = true;
			this.lvFeatures.Location = new System.Drawing.Point(12, 236);
			this.lvFeatures.Name = "lvFeatures";
			this.lvFeatures.Size = new System.Drawing.Size(456, 140);
			this.lvFeatures.TabIndex = 4;
			this.lvFeatures.View = System.Windows.Forms.View.Details;
			// 
			// chFeature
			// 
			this.chFeature.Text = "Feature";
			this.chFeature.Width = 200;
			// 
			// chPart
			// 
			this.chPart.Text = "Part";
			this.chPart.Width = 80;
			// 
			// chProbability
			// 
			this.chProbability.Text = "Probability";
			this.chProbability.Width = 80;
			// 
			// chSeen
			// 
			this.chSeen.Text = "Messages";
			this.chSeen.Width = 70;
			// 
			// FeatureClassifyerForm
			// 
			this.AcceptButton = this.buClassify;
			this.ClientSize = new System.Drawing.Size(480, 388);
			this.Controls.Add(this.lbState);
			this.Controls.Add(this.lbFrom);
			this.Controls.Add(this.tbFrom);
			this.Controls.Add(this.lbSubject);
			this.Controls.Add(this.tbSubject);
			this.Controls.Add(this.tbBody);
			this.Controls.Add(this.buClassify);
			this.Controls.Add(this.lbResult);
			this.Controls.Add(this.lvFeatures);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "FeatureClassifyerForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "RenraVia Features";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
