/*
 * Lays out a demo form of gradient controls. InitializeComponent creates the group box, the
 * gradient panels, the labels and the scroll bar within one suspended layout pass, and loads the
 * picture box image from the form's resources. The constructor then adds one more gradient label
 * built in code. Clicking the picture box only shows a message box.
 */
using System.Windows.Forms;

namespace _veltavo.org.forms
{
	/// <summary>
	/// Demo form that shows the gradient controls together.
	/// </summary>
	public class GLabelForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private _veltavo.org.forms.GGroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.PictureBox pictureBox1;
		private _veltavo.org.forms.GPanel panel1;
		private _veltavo.org.forms.DividerPanel panel2;
		private _veltavo.org.forms.GSummary label2;
		private System.Windows.Forms.VScrollBar vScrollBar1;
		private System.Windows.Forms.Panel panel3;
		/// <summary>
		/// Not created in InitializeComponent. The constructor builds it after that call and adds
		/// it to Controls last.
		/// </summary>
		private _veltavo.org.forms.GLabel gLabel1;

		public GLabelForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Created after InitializeComponent. With no Location set, it sits at the default
			// (0,0) and overlaps controls placed there.
			this.gLabel1 = new  _veltavo.org.forms.GLabel();
			this.gLabel1.BeginColor = System.Drawing.SystemColors.ActiveCaption;
			this.gLabel1.EndColor = System.Drawing.SystemColors.Control;
			this.gLabel1.Name = "gLabel1";
			this.gLabel1.Font = new System.Drawing.Font("Verdana", 12F,System.Drawing.FontStyle.Bold);
			this.gLabel1.Size = new System.Drawing.Size(350,50);
			this.gLabel1.TabIndex = 0;
			this.gLabel1.Text="John Sample - Country - City";

			this.Controls.Add(this.gLabel1);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// Runs whether or not disposing is true. When disposing is true, the base call also
			// disposes child controls such as gLabel1.
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(GLabelForm));
			this.groupBox1 = new GGroupBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.panel1 = new GPanel();
			this.label2 = new GSummary();
			this.panel2 = new DividerPanel();
			this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
			this.panel3 = new System.Windows.Forms.Panel();
			this.groupBox1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.BeginColor = System.Drawing.Color.FromArgb(234,240,255);
			this.groupBox1.Controls.Add(this.pictureBox1);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.EndColor = System.Drawing.Color.FromArgb(158,177,254);
			this.groupBox1.Location = new System.Drawing.Point(19, 28);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(413, 120);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "groupBox1";
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
			this.pictureBox1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox1.BackgroundImage")));
			this.pictureBox1.Location = new System.Drawing.Point(355, 46);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(19, 19);
			this.pictureBox1.TabIndex = 1;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Location = new System.Drawing.Point(10, 18);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(240, 28);
			this.label1.TabIndex = 0;
			this.label1.Text = "label1";
			// 
			// panel1
			// 
			this.panel1.AutoScroll = true;
			this.panel1.BeginColor = System.Drawing.Color.FromArgb(213,230,251);
			this.panel1.Controls.Add(this.label2);
			this.panel1.EndColor = System.Drawing.Color.FromArgb(135,180,240);
			this.panel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.panel1.ForeColor = System.Drawing.Color.White;
			this.panel1.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panel1.HasMiniTitle = true;
			this.panel1.HeadBeginColor = System.Drawing.Color.FromArgb(55,93,184);
			this.panel1.HeadEndColor = System.Drawing.Color.FromArgb(67,110,182);
			this.panel1.Header = "Test";
			this.panel1.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.panel1.HeaderHeight = 0;
			this.panel1.Image = null;
			this.panel1.Location = new System.Drawing.Point(67, 194);
			this.panel1.Name = "panel1";
			this.panel1.Opacity = 0.25F;
			this.panel1.Size = new System.Drawing.Size(445, 254);
			this.panel1.TabIndex = 1;
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.BeginColor = System.Drawing.SystemColors.ActiveCaption;
			this.label2.BlockIndent = 0F;
			this.label2.EndColor = System.Drawing.SystemColors.Control;
			this.label2.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.label2.HasGradient = false;
			this.label2.Location = new System.Drawing.Point(58, 55);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(302, 80);
			this.label2.TabIndex = 3;
			// 
			// panel2
			// 
			this.panel2.AllowDrop = true;
			this.panel2.BeginColor = System.Drawing.Color.FromArgb(213,230,251);
			this.panel2.BorderSide = System.Windows.Forms.Border3DSide.Bottom;
			this.panel2.EndColor = System.Drawing.Color.FromArgb(135,180,240);
			this.panel2.Location = new System.Drawing.Point(48, 480);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(352, 80);
			this.panel2.TabIndex = 2;
			// 
			// vScrollBar1
			// 
			this.vScrollBar1.Location = new System.Drawing.Point(432, 480);
			this.vScrollBar1.Name = "vScrollBar1";
			this.vScrollBar1.Size = new System.Drawing.Size(25, 92);
			this.vScrollBar1.TabIndex = 4;
			// 
			// panel3
			// 
			this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel3.Location = new System.Drawing.Point(518, 74);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(240, 115);
			this.panel3.TabIndex = 5;
			// 
			// GLabelForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(639, 655);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.vScrollBar1);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.groupBox1);
			this.Name = "GLabelForm";
			this.Text = "GLabelForm";
			this.groupBox1.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void pictureBox1_Click(object sender, System.EventArgs e)
		{
			// Click handler on pictureBox1. It only shows a message box.
			MessageBox.Show("Stop");
		}
	}
}
