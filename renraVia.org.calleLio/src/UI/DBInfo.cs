/*
 * Shows a borderless info window summarising the classifier database, built from the console's
 * `AI_Info` dictionary and training status. `getGsummaryData` turns those values into a
 * `StringCollection` of "caption,value" lines with "-", "--" and "" marker lines, which the
 * `GSummary` control displays. The constructor fills that control and then sizes the form and
 * panel to its height. `getGsummaryAIStatus` gives a smaller block with only the training status.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using _veltavo.org.forms;

using System.Windows.Forms;

namespace renraVia.org.calleLio.UI
{
    public class DBInfo : System.Windows.Forms.Form
    {
        private _veltavo.org.forms.GSummary label2;
        private _veltavo.org.forms.GPanel panel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buCancel;
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public DBInfo(jcConsole con)
        {
            // Any failure while setting up or formatting, such as a missing or non-numeric count,
            // is logged and the form is still created, with whatever content and size it had
            // reached.
            try
            {
                InitializeComponent();
                label2.TextBlock = getGsummaryData(con, true);
                // The form and panel get the same height, the summary height plus 150 pixels for
                // the title area and OK button.
                int h = this.label2.Height + 150;
                this.Height = h;
                this.panel1.Height = h;
            }
            catch (System.Exception ex)
            {
                _veltavo.org.util.Logger.log("DBInfo", ex);
            }
        }

        /// <summary>
        /// With `detail` true the block adds an Owner line, extra separator lines and a Features
        /// line; with false it ends on a single "--".
        /// </summary>
        public static StringCollection getGsummaryData(jcConsole con, bool detail)
        {
            StringDictionary info = con.AI_Info;
            StringCollection text = new StringCollection();
            
            // CREATION is optional: without it there is no Created or Owner line. When it is
            // present, `DateTime.Parse` throws on text it cannot read.
            if (info["CREATION"] != null)
            {
                DateTime createTime = DateTime.Parse(info["CREATION"]);
                text.Add("Created," + createTime.ToShortDateString());
                if(detail) text.Add("Owner," + info["CREATIONBY"]);
            }
            text.Add("Database Type," + info["DBTYPE"] + " " + info["DATABASEVERSION"]);

            string dbPath = info["DBPATH"];
            // Long paths keep only their last 40 characters: a 55-character path becomes "..."
            // plus its final 40, 43 characters in all. A missing DBPATH makes `dbPath` null and
            // this line throws.
            if (dbPath.Length > 40)
            {
                dbPath = "..." + dbPath.Substring(dbPath.Length - 40, 40);
            }
            text.Add("Instance," + dbPath);

            text.Add("-");
            text.Add("Algorithm," + con.AI.AlgorithmName);
            text.Add("Training Status," + con.AIStatusText);            

            text.Add("--");
            text.Add("");

            text.Add("Numbers");
            text.Add("-");
            text.Add("Good Messages," + info["GOODMESSAGES"]);
            text.Add("Junk Messages," + info["JUNKMESSAGES"]);
            if (detail) text.Add("-");
            // Both counts must be integer strings, because `int.Parse` throws on null or other
            // text. For example, "120" and "30" give "Total Messages,150".
            text.Add("Total Messages," + (int.Parse(info["GOODMESSAGES"]) + int.Parse(info["JUNKMESSAGES"])));
            if (detail)
            {
                text.Add("-");
            }
            text.Add("Total Tokens," + info["TOKENS"]);

            if (detail)
            {
                text.Add("--");
                text.Add("");

                text.Add("Features," + info["FEATURES"]);
            }
            else text.Add("--");
            return text;
        }

        /// <summary>
        /// Status-only block: a separator, the current training status, then a closing separator.
        /// </summary>
        public static StringCollection getGsummaryAIStatus(jcConsole con)
        {
            StringCollection text = new StringCollection();
            text.Add("-");
            text.Add("Current Training Status:," + con.AIStatusText);
            text.Add("--");
            return text;
        }

        /// <summary>
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DBInfo));
            this.panel1 = new _veltavo.org.forms.GPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.buCancel = new System.Windows.Forms.Button();
            label2 = new _veltavo.org.forms.GSummary();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            this.panel1.BeginColor = System.Drawing.Color.FromArgb(((System.Byte)(184)), ((System.Byte)(202)), ((System.Byte)(239)));
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.buCancel);
            this.panel1.Controls.Add(this.label2);
            this.panel1.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(109)), ((System.Byte)(147)), ((System.Byte)(197)));
            this.panel1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.panel1.ForeColor = System.Drawing.Color.White;
            this.panel1.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.panel1.HasMiniTitle = true;
            this.panel1.HeadBeginColor = System.Drawing.Color.FromArgb(((System.Byte)(55)), ((System.Byte)(93)), ((System.Byte)(184)));
            this.panel1.HeadEndColor = System.Drawing.Color.FromArgb(((System.Byte)(67)), ((System.Byte)(110)), ((System.Byte)(182)));
            this.panel1.Header = "Junk Chief";
            this.panel1.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.panel1.HeaderHeight = 0;
            this.panel1.Image = null;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Opacity = 0.25F;
            this.panel1.Size = new System.Drawing.Size(304, 360);
            this.panel1.TabIndex = 14;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Franklin Gothic Medium", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(4, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(280, 23);
            this.label1.TabIndex = 13;
            this.label1.Text = "RenraVia Info";
            this.label1.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // buCancel
            // 
            this.buCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buCancel.BackColor = System.Drawing.Color.Transparent;
            this.buCancel.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buCancel.ForeColor = System.Drawing.Color.Black;
            this.buCancel.Location = new System.Drawing.Point(112, 312);
            this.buCancel.Name = "buCancel";
            this.buCancel.Size = new System.Drawing.Size(75, 23);
            this.buCancel.TabIndex = 0;
            this.buCancel.TabStop = false;
            this.buCancel.Text = "OK";
            this.buCancel.UseVisualStyleBackColor = false;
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
            // DBInfo
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(304, 360);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DBInfo";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
