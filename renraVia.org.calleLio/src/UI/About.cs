/*
 * Shows product data from jcFactory in a borderless gradient panel with a database summary below,
 * then sizes the window to fit the summary. A failing summary is logged, and the box still opens.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using renraVia.org.calleLio.factory;

namespace renraVia.org.calleLio.UI
{
	/// <summary>
	/// Product name, version, copyright and web site, above the short database summary.
	/// </summary>
	public class About : System.Windows.Forms.Form
	{
		private _veltavo.org.forms.GPanel panel1;
		private System.Windows.Forms.Label lbTitle;
		private System.Windows.Forms.Label lbVersion;
		private System.Windows.Forms.Label lbCopyRight;
		private System.Windows.Forms.LinkLabel llUrl;
		private _veltavo.org.forms.GSummary gInfo;
		private System.Windows.Forms.Button buOK;

		public About(jcConsole con)
		{
			InitializeComponent();
			lbTitle.Text = jcFactory.ApplicationData["NAME"];
			lbVersion.Text = "Version " + jcFactory.VERSION + " " + jcFactory.ServicePackInfo;
			lbCopyRight.Text = jcFactory.ApplicationData["COPYRIGHT"];
			llUrl.Text = jcFactory.ApplicationData["URL"];
			// Centres the auto-sized link across the panel: a panel 304 wide and a link 120 wide
			// give Left 92.
			llUrl.Left = (panel1.Width - llUrl.PreferredWidth) / 2;
			try
			{
				gInfo.TextBlock = DBInfo.getGsummaryData(con, false);
			}
			catch (Exception ex)
			{
				_veltavo.org.util.Logger.log("About", ex);
			}
			// The window grows with the summary, like DBInfo.
			this.Height = gInfo.Bottom + 56;
			// The panel follows the window, so the bottom-anchored OK button moves down with the
			// summary.
			this.panel1.Height = this.Height;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.panel1 = new _veltavo.org.forms.GPanel();
			this.lbTitle = new System.Windows.Forms.Label();
			this.lbVersion = new System.Windows.Forms.Label();
			this.lbCopyRight = new System.Windows.Forms.Label();
			this.llUrl = new System.Windows.Forms.LinkLabel();
			this.gInfo = new _veltavo.org.forms.GSummary();
			this.buOK = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BeginColor = System.Drawing.Color.FromArgb(184, 202, 239);
			this.panel1.EndColor = System.Drawing.Color.FromArgb(109, 147, 197);
			this.panel1.Controls.Add(this.lbTitle);
			this.panel1.Controls.Add(this.lbVersion);
			this.panel1.Controls.Add(this.lbCopyRight);
			this.panel1.Controls.Add(this.llUrl);
			this.panel1.Controls.Add(this.gInfo);
			this.panel1.Controls.Add(this.buOK);
			this.panel1.ForeColor = System.Drawing.Color.White;
			this.panel1.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panel1.HasMiniTitle = true;
			this.panel1.HeadBeginColor = System.Drawing.Color.FromArgb(55, 93, 184);
			this.panel1.HeadEndColor = System.Drawing.Color.FromArgb(67, 110, 182);
			this.panel1.Header = "Junk Chief";
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(304, 360);
			// 
			// lbTitle
			// 
			this.lbTitle.BackColor = System.Drawing.Color.Transparent;
			this.lbTitle.Font = new System.Drawing.Font("Franklin Gothic Medium", 14.25F);
			this.lbTitle.Location = new System.Drawing.Point(4, 24);
			this.lbTitle.Name = "lbTitle";
			this.lbTitle.Size = new System.Drawing.Size(296, 26);
			this.lbTitle.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// lbVersion
			// 
			this.lbVersion.BackColor = System.Drawing.Color.Transparent;
			this.lbVersion.Location = new System.Drawing.Point(4, 54);
			this.lbVersion.Name = "lbVersion";
			this.lbVersion.Size = new System.Drawing.Size(296, 16);
			this.lbVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lbCopyRight
			// 
			this.lbCopyRight.BackColor = System.Drawing.Color.Transparent;
			this.lbCopyRight.Location = new System.Drawing.Point(4, 72);
			this.lbCopyRight.Name = "lbCopyRight";
			this.lbCopyRight.Size = new System.Drawing.Size(296, 16);
			this.lbCopyRight.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// llUrl
			// 
			this.llUrl.BackColor = System.Drawing.Color.Transparent;
			this.llUrl.LinkColor = System.Drawing.Color.White;
			this.llUrl.Location = new System.Drawing.Point(4, 90);
			this.llUrl.Name = "llUrl";
			this.llUrl.AutoSize = true;
			this.llUrl.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llUrl_LinkClicked);
			// 
			// gInfo
			// 
			this.gInfo.BackColor = System.Drawing.Color.Transparent;
			this.gInfo.Location = new System.Drawing.Point(8, 116);
			this.gInfo.Name = "gInfo";
			this.gInfo.Size = new System.Drawing.Size(288, 72);
			// 
			// buOK
			// 
			this.buOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.buOK.BackColor = System.Drawing.SystemColors.Control;
			this.buOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buOK.ForeColor = System.Drawing.Color.Black;
			this.buOK.Location = new System.Drawing.Point(112, 324);
			this.buOK.Name = "buOK";
			this.buOK.Size = new System.Drawing.Size(75, 23);
			this.buOK.Text = "OK";
			// 
			// About
			// 
			this.AcceptButton = this.buOK;
			this.CancelButton = this.buOK;
			this.ClientSize = new System.Drawing.Size(304, 360);
			this.ControlBox = false;
			this.Controls.Add(this.panel1);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "About";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void llUrl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			jcFactory.GoHomePage();
		}
	}
}
