using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using renraVia.org.calleLio.factory;

using _veltavo.org.util;

namespace renraVia.org.calleLio.UI {
    public class Splash : Form{
        private Label label4;
        private Timer timer1;
        private IContainer components;
        private Label lbTitle;
        private Label lbCopyRight;
        private Label lbSP;
        private Label lbBuilt;

        public Splash() {

            InitializeComponent();
            // A missing key in the StringDictionary yields null, which leaves the label empty.
            lbTitle.Text = jcFactory.ApplicationData["NAME"];
            lbCopyRight.Text = jcFactory.ApplicationData["COPYRIGHT"];
            // lbSP is only 60 pixels wide and right-aligned, so longer service pack text will not
            // fit in full.
            lbSP.Text = jcFactory.ServicePackInfo;
            // The leading space separates the build text from the service pack label beside it.
            lbBuilt.Text = " build " + jcFactory.VERSION.Build;

            // The 5000 ms count starts here in the constructor, not when the form is shown.
            this.timer1.Enabled = true;
            this.timer1.Start();
        }

        /// <summary>
        /// timer1 was created inside components, so disposing components also disposes the timer.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if ( disposing && (components != null) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( Splash ) );
            this.label4 = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer( this.components );
            this.lbTitle = new System.Windows.Forms.Label();
            this.lbCopyRight = new System.Windows.Forms.Label();
            this.lbSP = new System.Windows.Forms.Label();
            this.lbBuilt = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point( 0, 0 );
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size( 100, 23 );
            this.label4.TabIndex = 0;
            // 
            // timer1
            // 
            this.timer1.Interval = 5000;
            this.timer1.Tick += new System.EventHandler( this.timer1_Tick );
            // 
            // lbTitle
            // 
            this.lbTitle.BackColor = System.Drawing.Color.Transparent;
            this.lbTitle.Location = new System.Drawing.Point( 88, 193 );
            this.lbTitle.Name = "lbTitle";
            this.lbTitle.Size = new System.Drawing.Size( 342, 41 );
            this.lbTitle.TabIndex = 1;
            this.lbTitle.Text = "lbTitle";
            // 
            // lbCopyRight
            // 
            this.lbCopyRight.BackColor = System.Drawing.Color.Transparent;
            this.lbCopyRight.Location = new System.Drawing.Point( 158, 234 );
            this.lbCopyRight.Name = "lbCopyRight";
            this.lbCopyRight.Size = new System.Drawing.Size( 338, 23 );
            this.lbCopyRight.TabIndex = 2;
            this.lbCopyRight.Text = "lbCopyRight";
            this.lbCopyRight.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lbSP
            // 
            this.lbSP.BackColor = System.Drawing.Color.Transparent;
            this.lbSP.Location = new System.Drawing.Point( 436, 188 );
            this.lbSP.Name = "lbSP";
            this.lbSP.Size = new System.Drawing.Size( 60, 23 );
            this.lbSP.TabIndex = 3;
            this.lbSP.Text = "lbSP";
            this.lbSP.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lbBuilt
            // 
            this.lbBuilt.BackColor = System.Drawing.Color.Transparent;
            this.lbBuilt.Location = new System.Drawing.Point( 413, 211 );
            this.lbBuilt.Name = "lbBuilt";
            this.lbBuilt.Size = new System.Drawing.Size( 83, 23 );
            this.lbBuilt.TabIndex = 4;
            this.lbBuilt.Text = "lbBuilt";
            this.lbBuilt.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Splash
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BackgroundImage = ( ( System.Drawing.Image )( resources.GetObject( "$this.BackgroundImage" ) ) );
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ClientSize = new System.Drawing.Size( 508, 266 );
            this.ControlBox = false;
            this.Controls.Add( this.lbBuilt );
            this.Controls.Add( this.lbSP );
            this.Controls.Add( this.lbCopyRight );
            this.Controls.Add( this.lbTitle );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "Splash";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout( false );

        }

        private void timer1_Tick( object sender, EventArgs e ) {
            // Disabling the timer makes Tick fire only once. Hide keeps the form alive rather than
            // disposing it.
            timer1.Enabled = false;
            timer1.Stop();
            Hide();
            Logger.log( "Splash hided after 5seconds" );
        }
    }
}
