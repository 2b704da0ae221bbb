using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace _veltavo.org.wizard
{
	/// <summary>
	/// One page of a Wizard: a title and a description above panel1, which subclasses fill with
	/// their controls.
	/// </summary>
	public class WizardPage : System.Windows.Forms.UserControl
	{
		protected System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lbTitle;
		private System.Windows.Forms.Label lbDescription;

		public WizardPage()
		{
			InitializeComponent();
		}

		public string Title
		{
			get { return lbTitle.Text; }
			set { lbTitle.Text = value; }
		}

		public string Description
		{
			get { return lbDescription.Text; }
			set { lbDescription.Text = value; }
		}

		/// <summary>
		/// Called each time the wizard shows the page, to fill it from the current data.
		/// </summary>
		public virtual void populate()
		{
		}

		/// <summary>
		/// Asked before the wizard leaves the page by Next or Finish.
		/// </summary>
		public virtual bool CanGoNextPage()
		{
			return true;
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			// The description takes the room between the title and panel1, wherever a page puts it.
			lbDescription.Height = Math.Max(0, panel1.Top - lbDescription.Top - 4);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			if (Width < 1 || Height < 1)
				return;
			using (LinearGradientBrush b = new LinearGradientBrush(ClientRectangle, Color.FromArgb(55, 93, 184), Color.FromArgb(135, 180, 240), LinearGradientMode.Vertical))
			{
				e.Graphics.FillRectangle(b, ClientRectangle);
			}
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.lbTitle = new System.Windows.Forms.Label();
			this.lbDescription = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.Transparent;
			this.panel1.Location = new System.Drawing.Point(16, 150);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(640, 280);
			this.panel1.TabIndex = 2;
			// 
			// lbTitle
			// 
			this.lbTitle.BackColor = System.Drawing.Color.Transparent;
			this.lbTitle.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Bold);
			this.lbTitle.Location = new System.Drawing.Point(16, 12);
			this.lbTitle.Name = "lbTitle";
			this.lbTitle.Size = new System.Drawing.Size(640, 30);
			this.lbTitle.TabIndex = 0;
			// 
			// lbDescription
			// 
			this.lbDescription.BackColor = System.Drawing.Color.Transparent;
			this.lbDescription.Location = new System.Drawing.Point(16, 52);
			this.lbDescription.Name = "lbDescription";
			this.lbDescription.Size = new System.Drawing.Size(640, 94);
			this.lbDescription.TabIndex = 1;
			// 
			// WizardPage
			// 
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.lbDescription);
			this.Controls.Add(this.lbTitle);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.ForeColor = System.Drawing.Color.White;
			this.Name = "WizardPage";
			this.Size = new System.Drawing.Size(696, 450);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
