/*
 * Steps through the WizardPage objects in _pages: activate shows the first, Back and Next call
 * showPage for the neighbour, and showPage swaps the page into pnPage and sets which buttons are
 * enabled. Next and Finish ask the current page's CanGoNextPage first.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace _veltavo.org.wizard
{
	/// <summary>
	/// Raised when the user finishes the last page.
	/// </summary>
	public delegate void FinishWizard();

	/// <summary>
	/// A dialog that shows the WizardPages of _pages one at a time, with Back, Next, Finish and
	/// Cancel. Subclasses fill _pages and then call activate().
	/// </summary>
	public class Wizard : System.Windows.Forms.Form
	{
		protected ArrayList _pages = new ArrayList();
		public event FinishWizard OnFinish;

		/// <summary>
		/// -1 means no page is shown yet, which makes CurrentPage null.
		/// </summary>
		private int _current = -1;
		private System.Windows.Forms.Panel pnPage;
		private System.Windows.Forms.Panel pnButtons;
		private System.Windows.Forms.Button buBack;
		private System.Windows.Forms.Button buNext;
		private System.Windows.Forms.Button buFinish;
		private System.Windows.Forms.Button buCancel;

		public Wizard()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Shows the first page; call it once the page list is complete.
		/// </summary>
		public void activate()
		{
			_current = -1;
			if (_pages.Count > 0)
				showPage(0);
		}

		private void showPage(int index)
		{
			WizardPage page = (WizardPage)_pages[index];
			_current = index;
			pnPage.Controls.Clear();
			page.Dock = DockStyle.Fill;
			pnPage.Controls.Add(page);
			buBack.Enabled = index > 0;
			// With three pages, index 1 enables Back and Next; index 2 enables Back and Finish and
			// makes Finish the Enter key's button.
			buNext.Enabled = index < _pages.Count - 1;
			buFinish.Enabled = index == _pages.Count - 1;
			AcceptButton = buNext.Enabled ? buNext : buFinish;
			// Populated once the buttons are set, so a page can name the one that leaves it.
			page.populate();
			Text = page.Title;
		}

		private WizardPage CurrentPage
		{
			get { return _current < 0 ? null : (WizardPage)_pages[_current]; }
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.pnPage = new System.Windows.Forms.Panel();
			this.pnButtons = new System.Windows.Forms.Panel();
			this.buBack = new System.Windows.Forms.Button();
			this.buNext = new System.Windows.Forms.Button();
			this.buFinish = new System.Windows.Forms.Button();
			this.buCancel = new System.Windows.Forms.Button();
			this.pnButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnPage
			// 
			this.pnPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnPage.Name = "pnPage";
			// 
			// pnButtons
			// 
			this.pnButtons.Controls.Add(this.buBack);
			this.pnButtons.Controls.Add(this.buNext);
			this.pnButtons.Controls.Add(this.buFinish);
			this.pnButtons.Controls.Add(this.buCancel);
			this.pnButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnButtons.Name = "pnButtons";
			this.pnButtons.Size = new System.Drawing.Size(706, 44);
			// 
			// buBack
			// 
			this.buBack.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.buBack.Location = new System.Drawing.Point(360, 10);
			this.buBack.Name = "buBack";
			this.buBack.Size = new System.Drawing.Size(75, 23);
			this.buBack.TabIndex = 0;
			this.buBack.Text = "< Back";
			this.buBack.Click += new System.EventHandler(this.buBack_Click);
			// 
			// buNext
			// 
			this.buNext.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.buNext.Location = new System.Drawing.Point(440, 10);
			this.buNext.Name = "buNext";
			this.buNext.Size = new System.Drawing.Size(75, 23);
			this.buNext.TabIndex = 1;
			this.buNext.Text = "Next >";
			this.buNext.Click += new System.EventHandler(this.buNext_Click);
			// 
			// buFinish
			// 
			this.buFinish.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.buFinish.Location = new System.Drawing.Point(528, 10);
			this.buFinish.Name = "buFinish";
			this.buFinish.Size = new System.Drawing.Size(75, 23);
			this.buFinish.TabIndex = 2;
			this.buFinish.Text = "Finish";
			this.buFinish.Click += new System.EventHandler(this.buFinish_Click);
			// 
			// buCancel
			// 
			this.buCancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.buCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buCancel.Location = new System.Drawing.Point(616, 10);
			this.buCancel.Name = "buCancel";
			this.buCancel.Size = new System.Drawing.Size(75, 23);
			this.buCancel.TabIndex = 3;
			this.buCancel.Text = "Cancel";
			this.buCancel.Click += new System.EventHandler(this.buCancel_Click);
			// 
			// Wizard
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buCancel;
			this.ClientSize = new System.Drawing.Size(706, 494);
			this.Controls.Add(this.pnPage);
			this.Controls.Add(this.pnButtons);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Wizard";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Wizard";
			this.pnButtons.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void buBack_Click(object sender, EventArgs e)
		{
			if (_current > 0)
				showPage(_current - 1);
		}

		private void buNext_Click(object sender, EventArgs e)
		{
			// A page that refuses (CanGoNextPage false) keeps the wizard where it is.
			if (_current < _pages.Count - 1 && CurrentPage.CanGoNextPage())
				showPage(_current + 1);
		}

		private void buFinish_Click(object sender, EventArgs e)
		{
			if (CurrentPage != null && !CurrentPage.CanGoNextPage())
				return;
			// Close runs only when nothing listens to OnFinish; for a dialog shown with
			// ShowDialog, setting DialogResult already ends it.
			DialogResult = DialogResult.OK;
			if (OnFinish != null)
				OnFinish();
			else
				Close();
		}

		private void buCancel_Click(object sender, EventArgs e)
		{
			// buCancel also carries DialogResult.Cancel, so a modal wizard ends on it as well.
			Close();
		}
	}
}
