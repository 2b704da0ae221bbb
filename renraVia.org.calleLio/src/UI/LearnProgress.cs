/*
 * Progress dialog for a training run. It subscribes to the processor's progress and finish events,
 * moves each report onto the UI thread, and draws one bar for the current folder and one for the
 * whole run. The single button cancels while the processor runs and closes the window once it has
 * stopped. The title bar has no close box, so that button is the way out. Closing unsubscribes
 * both handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using renraVia.org.calleLio.messaging;

namespace renraVia.org.calleLio.UI
{
	/// <summary>
	/// Shows how far a training run has got, per folder and overall, and lets the user cancel it.
	/// The processor reports from its own thread; the window takes each report over to its own.
	/// </summary>
	public class LearnProgress : System.Windows.Forms.Form
	{
		private TrainingProcessor _processor;
		private System.Windows.Forms.Label lbFolder;
		private System.Windows.Forms.ProgressBar pbFolder;
		private System.Windows.Forms.Label lbTotal;
		private System.Windows.Forms.ProgressBar pbTotal;
		private System.Windows.Forms.Button buCancel;

		private delegate void ProgressCall(int type, int current, int max, int currentTotal, int maxTotal, string folder);
		private delegate void FinishCall(FinishType type);

		public LearnProgress(TrainingProcessor processor)
		{
			InitializeComponent();
			_processor = processor;
			// The handle must exist before the processor's thread reports, which may be before Show.
			IntPtr h = Handle;
			_processor.OnMakeProgress += new OnProgress(processor_OnMakeProgress);
			_processor.OnHasFinished += new OnFinish(processor_OnHasFinished);
		}

		private void processor_OnMakeProgress(int type, int current, int max, int currentTotal, int maxTotal, string folder)
		{
			if (InvokeRequired)
			{
				// Reports are queued without blocking the training thread.
				BeginInvoke(new ProgressCall(processor_OnMakeProgress), new object[] { type, current, max, currentTotal, maxTotal, folder });
				return;
			}
			lbFolder.Text = folder + " (" + current + " of " + max + ")";
			// Maximum is kept at 1 or more, and Value is clamped to it, because ProgressBar throws
			// when Value exceeds Maximum. With max 0 and current 0, the bar gets Maximum 1 and
			// Value 0.
			pbFolder.Maximum = Math.Max(1, max);
			pbFolder.Value = Math.Min(current, pbFolder.Maximum);
			lbTotal.Text = "Total: " + currentTotal + " of " + maxTotal + " messages";
			pbTotal.Maximum = Math.Max(1, maxTotal);
			pbTotal.Value = Math.Min(currentTotal, pbTotal.Maximum);
		}

		private void processor_OnHasFinished(FinishType type)
		{
			// A finish reported after the window is disposed is ignored.
			if (IsDisposed)
				return;
			if (InvokeRequired)
			{
				BeginInvoke(new FinishCall(processor_OnHasFinished), new object[] { type });
				return;
			}
			if (type == FinishType.Normal)
			{
				lbFolder.Text = "Training finished.";
				pbFolder.Value = pbFolder.Maximum;
				pbTotal.Value = pbTotal.Maximum;
			}
			else
			{
				lbFolder.Text = "Training cancelled.";
			}
			// Only the caption changes. The click handler still uses IsRunning to decide whether
			// to cancel or close.
			buCancel.Text = "Close";
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lbFolder = new System.Windows.Forms.Label();
			this.pbFolder = new System.Windows.Forms.ProgressBar();
			this.lbTotal = new System.Windows.Forms.Label();
			this.pbTotal = new System.Windows.Forms.ProgressBar();
			this.buCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lbFolder
			// 
			this.lbFolder.Location = new System.Drawing.Point(12, 12);
			this.lbFolder.Name = "lbFolder";
			this.lbFolder.Size = new System.Drawing.Size(376, 16);
			this.lbFolder.Text = "Preparing the training ...";
			// 
			// pbFolder
			// 
			this.pbFolder.Location = new System.Drawing.Point(12, 32);
			this.pbFolder.Name = "pbFolder";
			this.pbFolder.Size = new System.Drawing.Size(376, 18);
			// 
			// lbTotal
			// 
			this.lbTotal.Location = new System.Drawing.Point(12, 60);
			this.lbTotal.Name = "lbTotal";
			this.lbTotal.Size = new System.Drawing.Size(376, 16);
			this.lbTotal.Text = "Total:";
			// 
			// pbTotal
			// 
			this.pbTotal.Location = new System.Drawing.Point(12, 80);
			this.pbTotal.Name = "pbTotal";
			this.pbTotal.Size = new System.Drawing.Size(376, 18);
			// 
			// buCancel
			// 
			this.buCancel.Location = new System.Drawing.Point(313, 110);
			this.buCancel.Name = "buCancel";
			this.buCancel.Size = new System.Drawing.Size(75, 23);
			this.buCancel.TabIndex = 0;
			this.buCancel.Text = "Cancel";
			this.buCancel.Click += new System.EventHandler(this.buCancel_Click);
			// 
			// LearnProgress
			// 
			this.ClientSize = new System.Drawing.Size(400, 164);
			this.ControlBox = false;
			this.Controls.Add(this.lbFolder);
			this.Controls.Add(this.pbFolder);
			this.Controls.Add(this.lbTotal);
			this.Controls.Add(this.pbTotal);
			this.Controls.Add(this.buCancel);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "LearnProgress";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "RenraVia Training";
			this.ResumeLayout(false);
		}
		#endregion

		private void buCancel_Click(object sender, EventArgs e)
		{
			if (_processor.IsRunning)
			{
				_processor.cancel();
			}
			else
			{
				Close();
			}
		}

		protected override void OnClosed(EventArgs e)
		{
			_processor.OnMakeProgress -= new OnProgress(processor_OnMakeProgress);
			_processor.OnHasFinished -= new OnFinish(processor_OnHasFinished);
			base.OnClosed(e);
		}
	}
}
